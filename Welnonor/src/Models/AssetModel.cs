/*
 * Asset entity as received by the client, with categories, visibility, counters, ratings, schedule
 * and address. Identity is the AssetGuid: Equals, GetHashCode and the operators compare only that
 * string, and Equals(object) also requires the exact same runtime type. FormattedLastLocation and
 * HasShortDescription derive display values from the address and the short description.
 */
using System;
using Welnonor.Core.Extensions;

namespace Welnonor.Models
{
    using Core.Models.Base;
    using Core.Models.Common;

    /// <summary>
    /// ASSET
    /// </summary>
    public class AssetModel : BaseEntityModel, IEquatable<AssetModel>
    {
        public string AssetGuid { get; set; }
        public string Name { get; set; }
        public string ShortDescription { get; set; }
        public string FullDescription { get; set; }
        public string ProfileImageUri { get; set; }

        public CategoryModel DefaultCategory { get; set; }
        public CategoryModel MainCategory { get; set; }
        public CategoryModel SecondaryCategory { get; set; }
        public EntityVisibilityEnum Visibility { get; set; }
        public bool AllowReviews { get; set; }

        public int NoFavorites { get; set; }
        public int NoReviews { get; set; }
        public int NoViews { get; set; }
        public decimal AvgRating { get; set; }
        public decimal AvgWeightRating { get; set; }

        public DateTime CreatedOnUtc { get; set; }
        public DateTime? UpdatedOnUtc { get; set; }

        public DateTime? StartOnUtc { get; set; }
        public DateTime? EndOnUtc { get; set; }

        public virtual AddressModel Address { get; set; }

        public decimal LastDistance { get; set; }
        public virtual string FormattedLastLocation
        {
            // Combines the address with LastDistance through the FormattedLastLocation extension
            // on the address.
            get { return Address.FormattedLastLocation(LastDistance); }
        }

        #region Comp or custom props
        public bool HasShortDescription
        {
            get { return !ShortDescription.IsEmpty(); }
        }
        #endregion

        #region Equality members
        public bool Equals(AssetModel other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Ordinal guid comparison; two assets whose guids are both null are equal.
            return string.Equals(AssetGuid, other.AssetGuid);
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
            // Exact type match: an AssetModel and an instance of a subclass are never equal here,
            // even with the same guid.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((AssetModel) obj);
        }

        public override int GetHashCode()
        {
            // Consistent with Equals: same guid, same hash; a null guid hashes to 0.
            return AssetGuid?.GetHashCode() ?? 0;
        }

        public static bool operator ==(AssetModel x, AssetModel y)
        {
            // object.Equals deals with nulls on either side, then calls the override above.
            return Equals(x, y);
        }

        public static bool operator !=(AssetModel x, AssetModel y)
        {
            return !(x == y);
        }
        #endregion
    }
}
