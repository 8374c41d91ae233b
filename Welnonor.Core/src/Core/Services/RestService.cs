/*
 * RestService sends JSON HTTP requests through one HttpClient per instance. The constructor gives
 * that client the base address, the timeout, a JSON Accept header, client and device headers and,
 * when a token is held, an Authorization header. If the token reports that it should be refreshed,
 * the constructor first refreshes it synchronously and saves the new one. If the refresh fails, it
 * broadcasts an authentication-required message through MessagingService and shows a toast. Each
 * fetcher sends its request and deserializes the reply into ResponseModel, returning null when the
 * task faults or is cancelled, and for some fetchers when the status is not accepted.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Welnonor.Core.Auth;
using Welnonor.Core.Constants;
using Welnonor.Core.Extensions;
using Welnonor.Core.Interfaces;
using Welnonor.Core.Models.Response;
using Xamarin.Forms;

namespace Welnonor.Core.Services
{
    /// <summary>
    /// Rest service.
    /// </summary>
    public class RestService<TRequest>
    {
        #region Private variables
        OAuthServerConfiguration _serverConfiguration;
        AccessToken _accessToken;
        /// <summary>
        /// Built once in the constructor, so its default headers go with every request, the token
        /// refresh request included.
        /// </summary>
        HttpClient _httpClient;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="Welnonor.Core.Services.RestService`1"/> class.
        /// </summary>
        /// <param name="serverConfiguration">Server configuration.</param>
        /// <param name="accessToken">Access token.</param>
        public RestService(OAuthServerConfiguration serverConfiguration, AccessToken accessToken)
        {
            this._serverConfiguration = serverConfiguration;
            this._accessToken = accessToken;

            // httpClient
            _httpClient = new HttpClient() { BaseAddress = _serverConfiguration.BaseUrl, Timeout = TimeSpan.FromMilliseconds(_serverConfiguration.ServerTimeout) };
            _httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // Relies on an IDeviceInformation implementation registered with DependencyService;
            // the shared global instance is fetched, not a new one.
            var deviceInformation = DependencyService.Get<IDeviceInformation>(DependencyFetchTarget.GlobalInstance);
            _httpClient.DefaultRequestHeaders.Add("is_api_request", "true");
            _httpClient.DefaultRequestHeaders.Add("client_id", _serverConfiguration.ClientId);
            _httpClient.DefaultRequestHeaders.Add("client_secret", _serverConfiguration.ClientSecret);
            _httpClient.DefaultRequestHeaders.Add("device_id", deviceInformation.DeviceId);
            _httpClient.DefaultRequestHeaders.Add("device_name", deviceInformation.DeviceFullName());

            if (_accessToken != null)
            {
                // The refresh runs inside the constructor and blocks it until the token endpoint
                // answers or the configured timeout ends.
                if (_accessToken.ShouldBeRefreshed()) // token shouldbe refreshed
                {
                    // refresh token
                    if (!RefreshAccessToken())
                    {
                        // Subscribers to this message can send the user back to sign in; the toast
                        // is posted to the main thread because the constructor may run on any
                        // thread.
                        MessagingService.Current.SendMessage(DefaultMessagesKey.AccountAuthenticationRequired);
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                        {
                            "refresh not renewed".ToToast(ToastNotificationType.Info);
                        });
                    }
                }

                // Set after the refresh step so a renewed token is used; if the refresh failed,
                // the token already held is still sent.
                _httpClient.DefaultRequestHeaders.Authorization =
                    new AuthenticationHeaderValue(_accessToken.TokenType, _accessToken.Token);
            }
        }
        #endregion

        #region private Methods
        /// <summary>
        /// Returns true only when the token endpoint answers 200 OK with a body that deserializes.
        /// The request goes through _httpClient before any Authorization header is set, so it
        /// carries the client and device headers but no bearer token.
        /// </summary>
        bool RefreshAccessToken()
        {
            var refreshRequest = new RefreshAccessTokenRequest(_accessToken.RefreshToken, _serverConfiguration.ClientId, _serverConfiguration.ClientSecret);
            var requestMessage = refreshRequest.ToRequestMessage(_serverConfiguration.TokenUri);

            // Result blocks the calling thread until the continuation has produced its value.
            var response = _httpClient.SendAsync(requestMessage).ContinueWith(t =>
            {
                if (t.IsCompleted && !t.IsFaulted && !t.IsCanceled)
                {
                    if (t.Result.StatusCode == HttpStatusCode.OK)
                    {
                        return JsonConvert.DeserializeObject<AccessTokenResponse>(t.Result.Content.ReadAsStringAsync().Result);
                    }
                }
                return null;
            }).Result;

            if (response == null)
                return false;

            // The new token replaces the old one before it is saved, so the Authorization header
            // set afterwards uses it.
            _accessToken = response.ToAccessToken();

            // save token

            var store = new AccessTokenStore();
            // Stored under the token's own AccountGuid, so a later load for that account gets the
            // refreshed token.
            store.SaveAccessToken(_accessToken.AccountGuid, _accessToken);

            return true;
        }
        #endregion

        #region Main fetchers
        /// <summary>
        /// Gets the async.
        /// </summary>
        /// <returns>The async.</returns>
        /// <param name="endPoint">End point.</param>
        public async Task<ResponseModel> GetAsync(string endPoint)
        {
            // remove the / if any
            if (endPoint.EndsWith("/"))
            {
                // Only one trailing slash is removed: "users/" becomes "users", while "users//"
                // becomes "users/".
                endPoint = endPoint.Substring(0, endPoint.Length - 1);
            }


            // Any non-success status gives null, so callers must check for null. A body that is
            // not valid JSON throws from the deserializer instead.
            return await _httpClient.GetAsync(endPoint).ContinueWith(t =>
            {
                if (t.IsCompleted && !t.IsFaulted && !t.IsCanceled)
                {
                    if (t.Result.IsSuccessStatusCode)
                    {
                        return JsonConvert.DeserializeObject<ResponseModel>(t.Result.Content.ReadAsStringAsync().Result);
                    }
                }
                return null;
            });
        }
        /// <summary>
        /// Posts the async.
        /// </summary>
        /// <returns>The async.</returns>
        /// <param name="endPoint">End point.</param>
        /// <param name="request">Request.</param>
        public async Task<ResponseModel> PostAsync(string endPoint, TRequest request)
        {
            // remove the / if any
            if (endPoint.EndsWith("/"))
            {
                endPoint = endPoint.Substring(0, endPoint.Length - 1);
            }

            // Serialized with default Newtonsoft settings; the content type is set explicitly
            // because StringContent otherwise labels the body text/plain.
            var content = new StringContent(JsonConvert.SerializeObject(request));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            return await _httpClient.PostAsync(endPoint, content).ContinueWith(t =>
            {
                if (t.IsCompleted && !t.IsFaulted && !t.IsCanceled)
                {
                    // Unlike GetAsync, the status code is not checked, so a JSON error body from a
                    // 4xx or 5xx reply is still returned as a ResponseModel.
                    return JsonConvert.DeserializeObject<ResponseModel>(t.Result.Content.ReadAsStringAsync().Result);
                }
                return null;
            });
        }

        /// <summary>
        /// Posts the async.
        /// </summary>
        /// <returns>The async.</returns>
        /// <param name="endPoint">End point.</param>
        /// <param name="content">Content.</param>
        public async Task<ResponseModel> PostAsync(string endPoint, HttpContent content)
        {
            // remove the / if any
            if (endPoint.EndsWith("/"))
            {
                endPoint = endPoint.Substring(0, endPoint.Length - 1);
            }

            // The caller's content is sent as given, with its own headers; the reply is handled as
            // in the other PostAsync.
            return await _httpClient.PostAsync(endPoint, content).ContinueWith(t =>
            {
                if (t.IsCompleted && !t.IsFaulted && !t.IsCanceled)
                {
                    return JsonConvert.DeserializeObject<ResponseModel>(t.Result.Content.ReadAsStringAsync().Result);
                }
                return null;
            });
        }

        /// <summary>
        /// Deletes the async.
        /// </summary>
        /// <returns>The async.</returns>
        /// <param name="endPoint">End point.</param>
        public async Task<ResponseModel> DeleteAsync(string endPoint)
        {
            // remove the / if any
            if (endPoint.EndsWith("/"))
            {
                endPoint = endPoint.Substring(0, endPoint.Length - 1);
            }

            return await _httpClient.DeleteAsync(endPoint).ContinueWith(t =>
            {
                if (t.IsCompleted && !t.IsFaulted && !t.IsCanceled)
                {
                    // The body is read outside the try, so only deserialization failures are
                    // caught and turned into null.
                    var res = t.Result.Content.ReadAsStringAsync().Result;

                    try
                    {
                        return JsonConvert.DeserializeObject<ResponseModel>(res);
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
                return null;
            });
        }

        /// <summary>
        /// Sends the async.
        /// </summary>
        /// <returns>The async.</returns>
        /// <param name="requestMessage">Request message.</param>
        public async Task<ResponseModel> SendAsync(HttpRequestMessage requestMessage)
        {
            // The message is sent unchanged, without the trailing-slash trim. Only 200 OK counts,
            // so a 201 or 204 reply also yields null.
            return await _httpClient.SendAsync(requestMessage).ContinueWith(t =>
            {
                if (t.IsCompleted && !t.IsFaulted && !t.IsCanceled)
                {
                    if (t.Result.StatusCode == HttpStatusCode.OK)
                        return JsonConvert.DeserializeObject<ResponseModel>(t.Result.Content.ReadAsStringAsync().Result);
                }
                return null;
            });
        }
        #endregion
    }
}
