/*
 * Picture entity with thumbnail and full-size image URIs, a description, creation time and the
 * owning account profile. Identity is PictureGuid: equality, hashing and the operators use it
 * alone, and Equals(object) additionally requires the same runtime type.
 */
using System;

namespace Welnonor.Models
{
    using Core.Models.Base;

    public class PictureModel : BaseEntityModel, IEquatable<PictureModel>
    {
        public string PictureGuid { get; set; }

        public string ThumbUri { get; set; }
        public string ImageUri { get; set; }

        public string Description { get; set; }

        public DateTime CreatedOnUtc { get; set; }

        public AccountProfileModel Account { get; set; }

        #region Equality members
        public bool Equals(PictureModel other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Ordinal guid comparison; pictures with null guids are equal to each other.
            return string.Equals(PictureGuid, other.PictureGuid);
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
            // Subclass instances never equal a PictureModel here, even with matching guids.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((PictureModel) obj);
        }

        public override int GetHashCode()
        {
            // A null guid hashes to 0, matching the null-equals-null rule in Equals.
            return PictureGuid?.GetHashCode() ?? 0;
        }

        public static bool operator ==(PictureModel x, PictureModel y)
        {
            return Equals(x, y);
        }

        public static bool operator !=(PictureModel x, PictureModel y)
        {
            return !(x == y);
        }
        #endregion
    }
}
