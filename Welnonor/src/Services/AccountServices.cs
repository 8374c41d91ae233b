/*
 * Wraps the account endpoints of the backend REST API behind typed async methods. Each method
 * builds a new RestService from the OAuth configuration and access token held by the base class,
 * resolves an endpoint template with GetAbsoluteUri, fills its placeholders with Fmt, and sends a
 * GET or POST. Read methods deserialize the body only when the response is non-null and its code
 * is OK; otherwise they return null, an empty list or false. Callers therefore cannot tell a
 * failed request from an empty result. Registration is the only call built without the access
 * token, and the last-location post takes its account GUID from that token.
 */
using Plugin.Geolocator;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Welnonor.Core.Auth;
using Welnonor.Core.Extensions;
using Welnonor.Core.Interfaces;
using Welnonor.Core.Models.Common;
using Welnonor.Core.Models.Response;
using Welnonor.Core.Services;
using Welnonor.Models;
using Welnonor.Services.Base;
using Xamarin.Forms;

namespace Welnonor.Services
{
    /// <summary>
    /// Holds no state of its own; every call depends on the configuration and token supplied
    /// through the base constructor, and builds its own RestService per request.
    /// </summary>
    public class AccountServices : BaseServices
    {
        #region Endpoints

        /// <summary>
        /// The numbered placeholders in these templates are filled positionally by Fmt; templates
        /// without placeholders are used as they stand.
        /// </summary>
        const string ENDPOINT_GET_ACCOUNT_PROFILE = "account/getprofile/{0}";
        const string ENDPOINT_POST_ACCOUNT_PROFILE = "account/save";
        const string ENDPOINT_POST_ACCOUNT_AVATAR = "account/uploadavatar";
        const string ENDPOINT_POST_ACCOUNT_REGISTER = "account/register";
        const string ENDPOINT_POST_ACCOUNT_ACCOUNTGUID = "account/getaccountguid";
        const string ENDPOINT_GET_ACCOUNT_KEEPONLINE = "account/keeponline";
        const string ENDPOINT_POST_ACCOUNT_LASTLOCATION = "account/setlastlocation/{0}";
        /// <summary>
        /// The slots are latitude, longitude, distance and search query, in that order, matching
        /// the arguments FindAccountsAsync passes to Fmt.
        /// </summary>
        const string ENDPOINT_GET_ACCOUNT_FIND = "account/find/{0}/{1}/{2}/{3}";
        const string ENDPOINT_GET_ACCOUNT_FAVORITE_ASSETS = "account/getfavoriteassets/{0}";
        const string ENDPOINT_GET_ACCOUNT_REVIEWS = "account/getreviews/{0}";
        const string ENDPOINT_GET_ACCOUNT_PICTURES = "account/getpictures/{0}";
        const string ENDPOINT_GET_ACCOUNT_FOLLOWING = "account/getfollowing/{0}";
        const string ENDPOINT_GET_ACCOUNT_FOLLOWERS = "account/getfollowers/{0}";
        const string ENDPOINT_GET_ACCOUNT_ALREADY_FOLLOW_ACCOUNT = "account/alreadyfollowaccount/{0}";
        const string ENDPOINT_GET_ACCOUNT_FOLLOW_ACCOUNT = "account/followaccount/{0}/{1}";

        #endregion


        /// <summary>
        /// Both arguments go to the base class, which exposes them as _oAuthServerConfiguration and
        /// _accessToken to every method below.
        /// </summary>
        public AccountServices(OAuthServerConfiguration oAuthServerConfiguration, AccessToken accessToken) : base(oAuthServerConfiguration, accessToken)
        { }

        /// <summary>
        /// Returns null, not an empty model, when there is no response or its code is not OK, so
        /// callers must null-check before use.
        /// </summary>
        public async Task<AccountProfileModel> GetAccountProfileAsync(string accountGuid)
        {
            RestService<string> restService = new RestService<string>(_oAuthServerConfiguration, _accessToken);
            string absoluteUri = _oAuthServerConfiguration.GetAbsoluteUri(ENDPOINT_GET_ACCOUNT_PROFILE).Fmt(accountGuid);

            AccountProfileModel accountProfile = null;

            ResponseModel responseModel = await restService.GetAsync(absoluteUri);

            if (responseModel != null && responseModel.Code == ResponseCode.OK)
            {
                accountProfile = responseModel.DeserializeTo<AccountProfileModel>();
            }

            return accountProfile;
        }

        /// <summary>
        /// Returns the raw ResponseModel, so the caller decides what a non-OK code means.
        /// </summary>
        public async Task<ResponseModel> SaveAccountProfileAsync(AccountProfileModel accountProfile)
        {
            RestService<AccountProfileModel> restService = new RestService<AccountProfileModel>(_oAuthServerConfiguration, _accessToken);
            string absoluteUri = _oAuthServerConfiguration.GetAbsoluteUri(ENDPOINT_POST_ACCOUNT_PROFILE);

            return await restService.PostAsync(absoluteUri, accountProfile);
        }

        /// <summary>
        /// Sends the two credentials as a body dictionary with the keys emailOrPhoneNumber and
        /// password, and returns the response unparsed.
        /// </summary>
        public async Task<ResponseModel> GetAccountGuidAsync(string emailOrPhoneNumber, string password)
        {
            RestService<Dictionary<string, string>> restService = new RestService<Dictionary<string, string>>(_oAuthServerConfiguration, _accessToken);
            string absoluteUri = _oAuthServerConfiguration.GetAbsoluteUri(ENDPOINT_POST_ACCOUNT_ACCOUNTGUID);

            // The credentials go in the body, never in the path, which servers and proxies log.
            return await restService.PostAsync(absoluteUri, new Dictionary<string, string> { { "emailOrPhoneNumber", emailOrPhoneNumber }, { "password", password } });
        }

        public async Task<ResponseModel> RegisterAccountAsync(AccountRegistrationModel registerModel)
        {
            // Passes null in place of _accessToken, unlike every other call in this class, so the
            // request is built without the session's token.
            RestService<AccountRegistrationModel> restService = new RestService<AccountRegistrationModel>(_oAuthServerConfiguration, null);
            string absoluteUri = _oAuthServerConfiguration.GetAbsoluteUri(ENDPOINT_POST_ACCOUNT_REGISTER);

            return await restService.PostAsync(absoluteUri, registerModel);
        }

        /// <summary>
        /// The response is awaited but discarded, so a failed keep-alive is not reported to the
        /// caller.
        /// </summary>
        public async Task KeepOnlineAsync()
        {
            RestService<string> restService = new RestService<string>(_oAuthServerConfiguration, _accessToken);
            string absoluteUri = _oAuthServerConfiguration.GetAbsoluteUri(ENDPOINT_GET_ACCOUNT_KEEPONLINE);

            await restService.GetAsync(absoluteUri);
        }

        /// <summary>
        /// Tries reverse geocoding first so the posted location can carry an address, then hands
        /// off to the AddressModel overload.
        /// </summary>
        public async Task PostLastLocationAsync(Plugin.Geolocator.Abstractions.Position position)
        {
            // Uses the platform's global IReverseGeocodeService instance.
            AddressModel address = await DependencyService.Get<IReverseGeocodeService>(Xamarin.Forms.DependencyFetchTarget.GlobalInstance).GetAddressForLocationAsync(position.Latitude, position.Longitude);

            // When geocoding yields nothing, an address holding only the raw coordinates is posted
            // instead. For example, a position of 48.1, 11.5 sends a model with those two values
            // plus the altitude.
            if (address == null)
            {
                address = new AddressModel();
                address.Latitude = position.Latitude;
                address.Longitude = position.Longitude;
                address.Altitude = position.Altitude;
            }

            await PostLastLocationAsync(address);
        }

        /// <summary>
        /// Always posts for the account in the current access token, because the GUID comes from
        /// _accessToken rather than from a parameter. The response is ignored.
        /// </summary>
        public async Task PostLastLocationAsync(AddressModel lastLocation)
        {
            RestService<AddressModel> restService = new RestService<AddressModel>(_oAuthServerConfiguration, _accessToken);
            string absoluteUri = _oAuthServerConfiguration.GetAbsoluteUri(ENDPOINT_POST_ACCOUNT_LASTLOCATION).Fmt(_accessToken.AccountGuid);

            await restService.PostAsync(absoluteUri, lastLocation);
        }

        public async Task<List<AccountProfileModel>> FindAccountsAsync(decimal fromLatitude, decimal fromLongitude, decimal distance, string searchQuery = "")
        {
            RestService<AddressModel> restService = new RestService<AddressModel>(_oAuthServerConfiguration, _accessToken);
            // Formatting with the invariant culture keeps the decimal separator a dot. For
            // example, 48.5m becomes "48.5" and not "48,5" under a culture that uses commas, which
            // would change the path segments.
            string absoluteUri = _oAuthServerConfiguration.GetAbsoluteUri(ENDPOINT_GET_ACCOUNT_FIND).Fmt(fromLatitude.ToString(CultureInfo.InvariantCulture), fromLongitude.ToString(CultureInfo.InvariantCulture), distance.ToString(CultureInfo.InvariantCulture), searchQuery);
            ResponseModel responseModel = await restService.GetAsync(absoluteUri);

            // Starts as an empty list, so a failed or non-OK search returns no accounts instead of
            // null.
            List<AccountProfileModel> accounts = new List<AccountProfileModel>();

            if (responseModel != null && responseModel.Code == ResponseCode.OK)
            {
                accounts = responseModel.DeserializeTo<List<AccountProfileModel>>();
            }

            return accounts;
        }

        /// <summary>
        /// Uploads the picture as multipart form data with a single part named file.
        /// </summary>
        public async Task<ResponseModel> UploadAvatarAsync(MediaFile mediaFile)
        {
            RestService<string> restService = new RestService<string>(_oAuthServerConfiguration, _accessToken);
            string absoluteUri = _oAuthServerConfiguration.GetAbsoluteUri(ENDPOINT_POST_ACCOUNT_AVATAR);

            // Only the last path component is sent as the file name; for example,
            // "/storage/pics/a.jpg" gives "a.jpg".
            string fileName = Path.GetFileName(mediaFile.Path);

            // The part name and file name are wrapped in literal quote characters inside the
            // strings themselves, so they appear quoted in the Content-Disposition header.
            var content = new MultipartFormDataContent
            {
                {
                    new StreamContent(mediaFile.GetStream()), "\"file\"", $"\"{fileName}\""
                }
            };

            return await restService.PostAsync(absoluteUri, content);
        }

        /// <summary>
        /// Follows the same pattern as the other list readers: an empty list unless the response is
        /// OK, then the deserialized body.
        /// </summary>
        public async Task<List<AssetModel>> GetListOfFavoriteAssetsAsync(string accountGuid)
        {
            RestService<string> restService = new RestService<string>(_oAuthServerConfiguration, _accessToken);
            string absoluteUri = _oAuthServerConfiguration.GetAbsoluteUri(ENDPOINT_GET_ACCOUNT_FAVORITE_ASSETS).Fmt(accountGuid);

            ResponseModel responseModel = await restService.GetAsync(absoluteUri);

            List<AssetModel> favoriteList = new List<AssetModel>();

            if (responseModel != null && responseModel.Code == ResponseCode.OK)
            {
                favoriteList = responseModel.DeserializeTo<List<AssetModel>>();
            }

            return favoriteList;
        }

        /// <summary>
        /// Returns the accounts that the given account follows, or an empty list when the response
        /// is missing or not OK.
        /// </summary>
        public async Task<List<AccountProfileModel>> GetListOfFollowingAsync(string accountGuid)
        {
            RestService<string> restService = new RestService<string>(_oAuthServerConfiguration, _accessToken);
            string absoluteUri = _oAuthServerConfiguration.GetAbsoluteUri(ENDPOINT_GET_ACCOUNT_FOLLOWING).Fmt(accountGuid);

            ResponseModel responseModel = await restService.GetAsync(absoluteUri);

            List<AccountProfileModel> followingList = new List<AccountProfileModel>();

            if (responseModel != null && responseModel.Code == ResponseCode.OK)
            {
                followingList = responseModel.DeserializeTo<List<AccountProfileModel>>();
            }

            return followingList;
        }

        /// <summary>
        /// Returns the accounts following the given account, with the same empty-list fallback.
        /// </summary>
        public async Task<List<AccountProfileModel>> GetListOfFollowersAsync(string accountGuid)
        {
            RestService<string> restService = new RestService<string>(_oAuthServerConfiguration, _accessToken);
            string absoluteUri = _oAuthServerConfiguration.GetAbsoluteUri(ENDPOINT_GET_ACCOUNT_FOLLOWERS).Fmt(accountGuid);

            ResponseModel responseModel = await restService.GetAsync(absoluteUri);

            List<AccountProfileModel> followerList = new List<AccountProfileModel>();

            if (responseModel != null && responseModel.Code == ResponseCode.OK)
            {
                followerList = responseModel.DeserializeTo<List<AccountProfileModel>>();
            }

            return followerList;
        }

        /// <summary>
        /// Reads the reviews endpoint and deserializes its body as PostModel items.
        /// </summary>
        public async Task<List<PostModel>> GetListOfCommentsAsync(string accountGuid)
        {
            RestService<string> restService = new RestService<string>(_oAuthServerConfiguration, _accessToken);
            string absoluteUri = _oAuthServerConfiguration.GetAbsoluteUri(ENDPOINT_GET_ACCOUNT_REVIEWS).Fmt(accountGuid);

            ResponseModel responseModel = await restService.GetAsync(absoluteUri);

            List<PostModel> commentList = new List<PostModel>();

            if (responseModel != null && responseModel.Code == ResponseCode.OK)
            {
                commentList = responseModel.DeserializeTo<List<PostModel>>();
            }

            return commentList;
        }

        /// <summary>
        /// Returns the account's pictures, or an empty list when the request does not succeed.
        /// </summary>
        public async Task<List<PictureModel>> GetPicturesAsync(string accountGuid)
        {
            RestService<string> restService = new RestService<string>(_oAuthServerConfiguration, _accessToken);
            string absoluteUri = _oAuthServerConfiguration.GetAbsoluteUri(ENDPOINT_GET_ACCOUNT_PICTURES).Fmt(accountGuid);

            ResponseModel responseModel = await restService.GetAsync(absoluteUri);

            List<PictureModel> pictures = new List<PictureModel>();

            if (responseModel != null && responseModel.Code == ResponseCode.OK)
            {
                pictures = responseModel.DeserializeTo<List<PictureModel>>();
            }

            return pictures;
        }

        /// <summary>
        /// Checks against the current token's session, because only the target account's GUID goes
        /// into the path.
        /// </summary>
        public async Task<bool> AlreadyFollowAccountAsync(string followingAccountGuid)
        {
            RestService<string> restService = new RestService<string>(_oAuthServerConfiguration, _accessToken);
            string absoluteUri = _oAuthServerConfiguration.GetAbsoluteUri(ENDPOINT_GET_ACCOUNT_ALREADY_FOLLOW_ACCOUNT).Fmt(followingAccountGuid);
            ResponseModel responseModel = await restService.GetAsync(absoluteUri);

            if (responseModel != null && responseModel.Code == ResponseCode.OK)
            {
                // bool.Parse accepts "True" or "false" in any letter case, but throws
                // FormatException for other text and ArgumentNullException for null. An OK
                // response whose Message is not a boolean therefore raises an exception instead of
                // returning false.
                return bool.Parse(responseModel.Message);
            }
            else
            {
                // Any missing or non-OK response is reported as not following.
                return false;
            }
        }

        /// <summary>
        /// Both following and unfollowing go through this GET, with the follow flag placed in the
        /// second path segment by Fmt.
        /// </summary>
        public async Task<bool> FollowAccountAsync(string followingAccountGuid, bool follow)
        {
            RestService<string> restService = new RestService<string>(_oAuthServerConfiguration, _accessToken);
            string absoluteUri = _oAuthServerConfiguration.GetAbsoluteUri(ENDPOINT_GET_ACCOUNT_FOLLOW_ACCOUNT).Fmt(followingAccountGuid, follow);
            ResponseModel responseModel = await restService.GetAsync(absoluteUri);

            // True only when the server answered with code OK; nothing is read from the response
            // body.
            return responseModel != null && responseModel.Code == ResponseCode.OK;
        }
    }
}
