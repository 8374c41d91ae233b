/*
 * Shared string keys that name app-wide notifications: profile and location changes, asset and
 * category selection, asset saving, and media added or deleted. Each value equals its field name,
 * so keys written out as text elsewhere match these fields.
 */
using GalaSoft.MvvmLight;

namespace Welnonor.Configuration
{
    public class AppMessagesKey
    {
        public static readonly string ChangedCurrentAccountProfile = "ChangedCurrentAccountProfile";
        public static readonly string ChangedCurrentLocationAddress = "ChangedCurrentLocationAddress";

        public static readonly string SelectedPostAsset = "SelectedPostAsset";

        public static readonly string SelectedMainAssetCategory = "SelectedMainAssetCategory";
        public static readonly string SelectedSecondaryAssetCategory = "SelectedSecondaryAssetCategory";

        public static readonly string AssetSaved = "AssetSaved";

        public static readonly string MediaAdded = "MediaAdded";
        public static readonly string MediaDeleted = "MediaDeleted";
    }
}
