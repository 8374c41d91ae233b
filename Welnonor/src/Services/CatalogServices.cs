/*
 * Acts as a client for the catalog web service, covering assets, categories, account relationships
 * and interactions, distances, reviews, pictures, board people and feature ratings. Every method
 * follows the same path. It resolves a relative template to an absolute URI through the server
 * configuration, then fills the placeholders in order. It sends the request through a new
 * RestService built from the configuration and access token. Only a response whose Code is OK is
 * turned into a result. A missing or failed reply yields an empty list, null, false, zero or None,
 * except where the raw ResponseModel is returned.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Welnonor.Core.Auth;
using Welnonor.Core.Extensions;
using Welnonor.Core.Models.Response;
using Welnonor.Core.Services;
using Welnonor.Models;
using Welnonor.Services.Base;
using System.Globalization;
using Welnonor.Core.Models.Common;

namespace Welnonor.Services
{
    /// <summary>
    /// The only state is the configuration and access token handed to the base constructor, so
    /// calls do not depend on one another and need no order.
    /// </summary>
    public class CatalogServices : BaseServices
    {
        #region Const

        /// <summary>
        /// Relative path templates whose numbered placeholders are filled positionally; every value
        /// travels in the path unless a method posts a body.
        /// </summary>
        private const string ENDPOINT_GET_ASSET_FIND = "catalog/asset/find/{0}/{1}/{2}/{3}";
        private const string ENDPOINT_GET_ASSET = "catalog/asset/get/{0}";
        private const string ENDPOINT_POST_ASSET_SAVE = "catalog/asset/save";
        private const string ENDPOINT_POST_ASSET_EXISTS = "catalog/asset/exists/{0}/{1}";
        private const string ENDPOINT_GET_CATEGORIES_LIST = "catalog/categories/get/{0}/{1}";
        private const string ENDPOINT_GET_ASSET_ACCOUNT_GET_RELATIONSHIP = "catalog/asset/getaccountrelationship/{0}/{1}";
        private const string ENDPOINT_GET_ASSET_ACCOUNT_SET_RELATIONSHIP = "catalog/asset/setaccountrelationship/{0}/{1}/{2}";
        private const string ENDPOINT_GET_ASSET_ACCOUNT_DEL_RELATIONSHIP = "catalog/asset/delaccountrelationship/{0}/{1}/{2}";
        private const string ENDPOINT_GET_ASSET_ACCOUNT_GET_INTERACTION = "catalog/asset/getaccountinteraction/{0}/{1}/{2}";
        private const string ENDPOINT_GET_ASSET_ACCOUNT_SET_INTERACTION = "catalog/asset/setaccountinteraction/{0}/{1}/{2}";
        private const string ENDPOINT_GET_ASSET_DISTANCE = "catalog/asset/getdistance/{0}/{1}/{2}";
        private const string ENDPOINT_POST_ASSET_COMMENT_ADD = "catalog/asset/review/add";
        private const string ENDPOINT_DELETE_ASSET_COMMENT = "catalog/asset/review/delete/{0}";
        private const string ENDPOINT_GET_ASSET_COMMENT_EXISTS = "catalog/asset/review/exists/{0}/{1}";
        private const string ENDPOINT_GET_ASSET_COMMENTS = "catalog/asset/reviews/{0}";
        private const string ENDPOINT_GET_ASSET_PICTURES = "catalog/asset/pictures/{0}/{1}";
        private const string ENDPOINT_GET_ASSET_GET_BOARD_PEOPLE = "catalog/asset/getboardpeople/{0}/{1}/{2}/{3}/{4}";
        private const string ENDPOINT_GET_ASSET_GET_FEATUES_RATING = "catalog/asset/getfeaturesrating/{0}";

        #endregion

        #region Public

        /// <summary>
        /// Builds a path such as latitude 40.5, longitude -3.25, distance 5 and query "bar" giving
        /// ".../find/40.5/-3.25/5/bar". With the default query the path ends in an empty last
        /// segment.
        /// </summary>
        public async Task<IList<AssetModel>> FindAssetsAsync(decimal fromLatitude, decimal fromLongitude, decimal distance, string searchQuery = "")
        {
            // InvariantCulture keeps a dot as decimal separator on every device locale, so a
            // comma-locale phone does not send "40,5".
            var endPoint = _oAuthServerConfiguration
                 .GetAbsoluteUri(ENDPOINT_GET_ASSET_FIND)
                 .Fmt(fromLatitude.ToString(CultureInfo.InvariantCulture)
                 , fromLongitude.ToString(CultureInfo.InvariantCulture)
                 , distance.ToString(CultureInfo.InvariantCulture)
                 , searchQuery);

            var response = await new RestService<AddressModel>(_oAuthServerConfiguration, _accessToken).GetAsync(endPoint);
            var result = new List<AssetModel>();

            // An empty list rather than null comes back on failure, so callers can enumerate
            // without a null check.
            if (response != null && response.Code == ResponseCode.OK)
            {
                result = response.DeserializeTo<List<AssetModel>>();
            }

            return result;
        }

        /// <summary>
        /// Both the name and the address are dereferenced, so the asset must be non-null with a
        /// non-null Name.
        /// </summary>
        public async Task<bool> ExistsAssetAsync(AssetModel asset, decimal distance)
        {
            var endPoint = _oAuthServerConfiguration
                .GetAbsoluteUri(ENDPOINT_POST_ASSET_EXISTS).Fmt(asset.Name.Encode(), distance.ToString(CultureInfo.InvariantCulture));

            // The name (encoded, as it may hold '#', '?' or '/') and the distance (with a dot on
            // every locale) travel in the path, while only the address is posted as the body.
            // True means the service answered 2000; every other outcome, including no reply, is
            // false.
            var response = await new RestService<AddressModel>(_oAuthServerConfiguration, _accessToken).PostAsync(endPoint, asset.Address);
            return (response != null && response.Code == ResponseCode.OK);
        }

        /// <summary>
        /// The whole asset model is posted as the body and the caller learns only whether the
        /// service answered OK.
        /// </summary>
        public async Task<bool> SaveAssetAsync(AssetModel asset)
        {
            var endPoint = _oAuthServerConfiguration
                .GetAbsoluteUri(ENDPOINT_POST_ASSET_SAVE).Fmt(_accessToken.AccountGuid);

            var response = await new RestService<AssetModel>(_oAuthServerConfiguration, _accessToken).PostAsync(endPoint, asset);
            return (response != null && response.Code == ResponseCode.OK);
        }

        /// <summary>
        /// Returns null when the call fails or the service does not answer OK; callers must check
        /// before use.
        /// </summary>
        public async Task<AssetModel> GetAssetAsync(string assetGuid)
        {
            var endPoint = _oAuthServerConfiguration
                .GetAbsoluteUri(ENDPOINT_GET_ASSET).Fmt(assetGuid);

            AssetModel result = null;
            var response = await new RestService<string>(_oAuthServerConfiguration, _accessToken).GetAsync(endPoint);
            if (response != null && response.Code == ResponseCode.OK)
                result = response.DeserializeTo<AssetModel>();
            return result;
        }

        /// <summary>
        /// Note that the parent category id fills the first path segment and the search query the
        /// second, the reverse of the parameter order.
        /// </summary>
        public async Task<List<CategoryModel>> GetCategoriesAsync(string searchQuery, int parentCategoryId)
        {
            var endPoint = _oAuthServerConfiguration
                .GetAbsoluteUri(ENDPOINT_GET_CATEGORIES_LIST).Fmt(parentCategoryId, searchQuery);

            var response = await new RestService<string>(_oAuthServerConfiguration, _accessToken).GetAsync(endPoint);
            var result = new List<CategoryModel>();

            if (response != null && response.Code == ResponseCode.OK)
                result = response.DeserializeTo<List<CategoryModel>>();
            return result;
        }

        /// <summary>
        /// The relationship comes back as plain text in Message and is parsed into the enum, which
        /// accepts a member name or its number.
        /// </summary>
        public async Task<AccountEntityRelationshipType> GetAccountAssetRelationshipAsync(string assetGuid, string accountGuid)
        {
            var endPoint = _oAuthServerConfiguration
                .GetAbsoluteUri(ENDPOINT_GET_ASSET_ACCOUNT_GET_RELATIONSHIP).Fmt(assetGuid, accountGuid);

            var response = await new RestService<string>(_oAuthServerConfiguration, _accessToken).GetAsync(endPoint);
            // Starts at None so that a failed or missing reply reports no relationship.
            var result = AccountEntityRelationshipType.None;
            if (response != null && response.Code == ResponseCode.OK)
                Enum.TryParse(response.Message, out result);
            return result;
        }

        /// <summary>
        /// Changes state through a GET request, with the relationship value placed in the last path
        /// segment; true only on an OK reply.
        /// </summary>
        public async Task<bool> SetAccountAssetRelationshipAsync(string assetGuid, string accountGuid, AccountEntityRelationshipType relationship)
        {
            var endPoint = _oAuthServerConfiguration
                .GetAbsoluteUri(ENDPOINT_GET_ASSET_ACCOUNT_SET_RELATIONSHIP).Fmt(assetGuid, accountGuid, relationship);

            var response = await new RestService<string>(_oAuthServerConfiguration, _accessToken).GetAsync(endPoint);

            return (response != null && response.Code == ResponseCode.OK);
        }

        /// <summary>
        /// Mirrors SetAccountAssetRelationshipAsync with the same three path segments, removing
        /// instead of setting the relationship.
        /// </summary>
        public async Task<bool> DelAccountAssetRelationshipAsync(string assetGuid, string accountGuid, AccountEntityRelationshipType relationship)
        {
            var endPoint = _oAuthServerConfiguration
                .GetAbsoluteUri(ENDPOINT_GET_ASSET_ACCOUNT_DEL_RELATIONSHIP).Fmt(assetGuid, accountGuid, relationship);

            var response = await new RestService<string>(_oAuthServerConfiguration, _accessToken).GetAsync(endPoint);

            return (response != null && response.Code == ResponseCode.OK);
        }

        /// <summary>
        /// Returns a count-like integer from Message. int.TryParse writes 0 when the text is not a
        /// number, so zero covers both "none" and any failure.
        /// </summary>
        public async Task<int> GetAccountAssetInteractionAsync(string assetGuid, string accountGuid, AccountEntityInteractionType interaction)
        {
            var endPoint = _oAuthServerConfiguration
                .GetAbsoluteUri(ENDPOINT_GET_ASSET_ACCOUNT_GET_INTERACTION).Fmt(assetGuid, accountGuid, interaction);

            var response = await new RestService<string>(_oAuthServerConfiguration, _accessToken).GetAsync(endPoint);
            int result = 0;

            if (response != null && response.Code == ResponseCode.OK)
                int.TryParse(response.Message, out result);
            return result;
        }

        /// <summary>
        /// Returns the raw ResponseModel, which may be null, so callers must check both it and its
        /// Code.
        /// </summary>
        public async Task<ResponseModel> SetAccountAssetInteractionAsync(string assetGuid, string accountGuid, AccountEntityInteractionType interaction)
        {
            var endPoint = _oAuthServerConfiguration
                .GetAbsoluteUri(ENDPOINT_GET_ASSET_ACCOUNT_SET_INTERACTION).Fmt(assetGuid, accountGuid, interaction);

            return await new RestService<string>(_oAuthServerConfiguration, _accessToken).GetAsync(endPoint);
        }

        /// <summary>
        /// Sends the coordinates in invariant format and reads the distance back from Message.
        /// </summary>
        public async Task<decimal> GetAssetDisanceAsync(string assetGuid, decimal fromLatitude, decimal fromLongitud)
        {
            var endPoint = _oAuthServerConfiguration
                .GetAbsoluteUri(ENDPOINT_GET_ASSET_DISTANCE).Fmt(assetGuid, fromLatitude.ToString(CultureInfo.InvariantCulture), fromLongitud.ToString(CultureInfo.InvariantCulture));

            var response = await new RestService<AddressModel>(_oAuthServerConfiguration, _accessToken).GetAsync(endPoint);
            decimal distance = 0;

            if (response != null && response.Code == ResponseCode.OK)
                decimal.TryParse(response.Message, System.Globalization.NumberStyles.Number, CultureInfo.InvariantCulture, out distance);
            return distance;
        }

        /// <summary>
        /// A failed call or non-OK reply gives false, so "no review" and "could not check" look the
        /// same to the caller.
        /// </summary>
        public async Task<bool> ExistsAssetReviewAsync(string assetGuid, string accountGuid)
        {
            var endpoint = _oAuthServerConfiguration
                .GetAbsoluteUri(ENDPOINT_GET_ASSET_COMMENT_EXISTS).Fmt(assetGuid, accountGuid);

            var response = await new RestService<AddressModel>(_oAuthServerConfiguration, _accessToken).GetAsync(endpoint);
            var result = false;

            if (response != null && response.Code == ResponseCode.OK)
                result = bool.Parse(response.Message);

            return result;
        }

        /// <summary>
        /// Posts the review model as the body to a fixed path and hands back the raw response,
        /// possibly null, for the caller to inspect.
        /// </summary>
        public async Task<ResponseModel> AddAssetReviewAsync(PostModel post)
        {
            var endpoint = _oAuthServerConfiguration
                .GetAbsoluteUri(ENDPOINT_POST_ASSET_COMMENT_ADD);

            return await new RestService<PostModel>(_oAuthServerConfiguration, _accessToken).PostAsync(endpoint, post);
        }

        /// <summary>
        /// Only the post's Id is used, placed in the path of an HTTP DELETE; the rest of the model
        /// is ignored.
        /// </summary>
        public async Task<bool> DeleteAssetReviewAsync(PostModel post)
        {
            var endpoint = _oAuthServerConfiguration
                .GetAbsoluteUri(ENDPOINT_DELETE_ASSET_COMMENT).Fmt(post.Id);

            var response = await new RestService<int>(_oAuthServerConfiguration, _accessToken).DeleteAsync(endpoint);
            return (response != null && response.Code == ResponseCode.OK);
        }

        /// <summary>
        /// An empty list is returned both when the asset has no reviews and when the call fails.
        /// </summary>
        public async Task<List<PostModel>> GetReviewsAsync(string assetGuid)
        {
            var endpoint = _oAuthServerConfiguration
                .GetAbsoluteUri(ENDPOINT_GET_ASSET_COMMENTS).Fmt(assetGuid);

            var response = await new RestService<string>(_oAuthServerConfiguration, _accessToken).GetAsync(endpoint);
            var result = new List<PostModel>();

            if (response != null && response.Code == ResponseCode.OK)
                result = response.DeserializeTo<List<PostModel>>();

            return result;
        }

        /// <summary>
        /// The picture count goes into the second path segment as given, including the default 0;
        /// how the service reads it is decided remotely.
        /// </summary>
        public async Task<List<PictureModel>> GetPicturesAsync(string assetGuid, int picturesToReturn = 0)
        {
            var endpoint = _oAuthServerConfiguration
                .GetAbsoluteUri(ENDPOINT_GET_ASSET_PICTURES).Fmt(assetGuid, picturesToReturn);

            var response = await new RestService<string>(_oAuthServerConfiguration, _accessToken).GetAsync(endpoint);
            var result = new List<PictureModel>();

            if (response != null && response.Code == ResponseCode.OK)
                result = response.DeserializeTo<List<PictureModel>>();

            return result;
        }

        /// <summary>
        /// Five path segments in order: asset guid, latitude, longitude, distance, then the search
        /// query, which leaves the path ending in an empty segment by default.
        /// </summary>
        public async Task<List<AccountProfileModel>> GetAssetBoardAsync(string assetGuid, decimal fromLatitude, decimal fromLongitude, decimal distance, string searchQuery = "")
        {
            var endPoint = _oAuthServerConfiguration.GetAbsoluteUri(ENDPOINT_GET_ASSET_GET_BOARD_PEOPLE)
                .Fmt(assetGuid, fromLatitude.ToString(CultureInfo.InvariantCulture), fromLongitude.ToString(CultureInfo.InvariantCulture), distance.ToString(CultureInfo.InvariantCulture), searchQuery);

            var response = await new RestService<string>(_oAuthServerConfiguration, _accessToken).GetAsync(endPoint);
            var result = new List<AccountProfileModel>();

            if (response != null && response.Code == ResponseCode.OK)
                result = response.DeserializeTo<List<AccountProfileModel>>();

            return result;
        }

        /// <summary>
        /// Only the asset guid reaches the path; the list is empty on any failure.
        /// </summary>
        public async Task<List<AssetFeatureRatingModel>> GetAssetFeaturesRatingAsync(string assetGuid, string accountGuid)
        {
            var endPoint = _oAuthServerConfiguration.GetAbsoluteUri(ENDPOINT_GET_ASSET_GET_FEATUES_RATING).Fmt(assetGuid);
            var response = await new RestService<string>(_oAuthServerConfiguration, _accessToken).GetAsync(endPoint);
            var result = new List<AssetFeatureRatingModel>();

            if (response != null && response.Code == ResponseCode.OK)
                result = response.DeserializeTo<List<AssetFeatureRatingModel>>();

            return result;
        }

        /// <summary>
        /// Passes the configuration and token to BaseServices, which holds the
        /// _oAuthServerConfiguration and _accessToken that every method reads.
        /// </summary>
        public CatalogServices(OAuthServerConfiguration oAuthServerConfiguration, AccessToken accessToken) : base(oAuthServerConfiguration, accessToken) { }

        #endregion

    }
}
