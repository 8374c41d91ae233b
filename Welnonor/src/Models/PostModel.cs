/*
 * Post entity linking an asset and an author account, both as objects and as guids, with text,
 * tags, publication flags, like counters and a schedule. Unlike the guid-based models, its
 * identity is the numeric Id from the base entity: Equals, GetHashCode and the operators compare
 * Id only, so two posts with the same Id are equal whatever their content.
 */
using System;

namespace Welnonor.Models
{
    using Core.Models.Base;

    /// <summary>
    /// POST.
    /// </summary>
    public class PostModel : BaseEntityModel, IEquatable<PostModel>
    {
        public AssetModel Asset { get; set; }
        public AccountProfileModel Account { get; set; }

        public string AssetGuid { get; set; }
        public string AccountGuid { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public string Tags { get; set; }

        public bool Published { get; set; }
        public EntityVisibilityEnum Visibility { get; set; }
        public bool Deleted { get; set; }
        public bool AllowReviews { get; set; }

        public int NoLike { get; set; }
        public int NoNotLike { get; set; }

        public DateTime CreatedOnUtc { get; set; }
        public DateTime? UpdatedOnUtc { get; set; }

        public DateTime? StartOnUtc { get; set; }
        public DateTime? EndOnUtc { get; set; }

        #region Equality members
        public bool Equals(PostModel other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Only Id matters; the Asset, Account and text fields play no part in equality.
            return Id == other.Id;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Exact runtime type required, so a subclass instance never equals a PostModel here.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((PostModel) obj);
        }

        public override int GetHashCode()
        {
            // The Id itself is the hash, consistent with Id-based equality.
            return Id;
        }

        public static bool operator ==(PostModel x, PostModel y)
        {
            // object.Equals handles null operands before calling the override.
            return Equals(x, y);
        }

        public static bool operator !=(PostModel x, PostModel y)
        {
            return !(x == y);
        }
        #endregion
    }
}
