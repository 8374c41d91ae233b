/*
 * Requests OAuth tokens from the configured server and revokes refresh tokens. The password grant
 * and the refresh grant each build a TokenRequest, post it as a form to the token URI through one
 * shared HttpClient, and map a 200 response body onto an AccessToken; any other outcome yields
 * null. The client carries app and device headers set once in the constructor, so every token
 * request sends them.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Welnonor.Core.Extensions;
using Welnonor.Core.Interfaces;
using Welnonor.Core.Services;
using Xamarin.Forms;

namespace Welnonor.Core.Auth
{
	public class AuthServices
	{
        /// <summary>
        /// Faults, cancellation and any non-200 status all come back as null rather than as an
        /// exception, so callers must check for null.
        /// </summary>
        async Task<AccessToken> ExecuteAccessTokenRequest(TokenRequest tokenRequest, CancellationToken cancellationToken)
		{
			var requestMessage = tokenRequest.ToRequestMessage(_oAuthServerConfiguration.TokenUri);
            var accessTokenResponse = await _httpClient.SendAsync(requestMessage, cancellationToken).ContinueWith(t => 
            {
                if (t.IsCompleted && !t.IsFaulted && !t.IsCanceled && t.Result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<AccessTokenResponse>(t.Result.Content.ReadAsStringAsync().Result);
                }
                return null;
            }, CancellationToken.None);
            if (accessTokenResponse == null)
            {
                return null;
            }
            return accessTokenResponse.ToAccessToken();
		}

		public async Task<bool> DeleteRefreshToken(AccessToken accessToken)
		{
			var restService = new RestService<string>(_oAuthServerConfiguration, accessToken);
            var response = await restService.DeleteAsync(_oAuthServerConfiguration.DeleteRefreshTokenUri.Fmt(accessToken.RefreshToken));
			// True only when the REST call returns a response whose Code is OK; a null response
			// counts as failure.
			return (response != null && response.Code == Models.Response.ResponseCode.OK);
		}

		OAuthServerConfiguration _oAuthServerConfiguration;
		HttpClient _httpClient;

		public AuthServices(OAuthServerConfiguration serverConfiguration)
		{
			_oAuthServerConfiguration = serverConfiguration;
			_httpClient = new HttpClient() { BaseAddress = serverConfiguration.BaseUrl };
            var deviceInformation = DependencyService.Get<IDeviceInformation>();
			// Default headers go with every request made by this client, including both token
			// grants.
			_httpClient.DefaultRequestHeaders.Add("is_api_request", "true");
			_httpClient.DefaultRequestHeaders.Add("client_id", serverConfiguration.ClientId);
			_httpClient.DefaultRequestHeaders.Add("client_secret", serverConfiguration.ClientSecret);
            _httpClient.DefaultRequestHeaders.Add("device_id", deviceInformation.DeviceId);
            _httpClient.DefaultRequestHeaders.Add("device_name", deviceInformation.DeviceFullName());
		}

        public Task<AccessToken> GetUserAccessToken(string emailOrPhoneNumber, string password, string scope)
        {
            return GetUserAccessToken(emailOrPhoneNumber, password, scope, CancellationToken.None);
        }

        public Task<AccessToken> GetUserAccessToken(string emailOrPhoneNumber, string password, string scope, CancellationToken cancellationToken)
		{
            // Hands the user's credentials, the client credentials and the scope to
            // AccountGrantTokenRequest, then sends it like any other token request.
            return ExecuteAccessTokenRequest(new AccountGrantTokenRequest(emailOrPhoneNumber, password, _oAuthServerConfiguration.ClientId, _oAuthServerConfiguration.ClientSecret, scope), cancellationToken);
		}

		public Task<AccessToken> RefreshToken(string refreshToken)
		{
			return RefreshToken(refreshToken, CancellationToken.None);
		}

		public Task<AccessToken> RefreshToken(string refreshToken, CancellationToken cancellationToken)
		{
			return ExecuteAccessTokenRequest(new RefreshAccessTokenRequest(refreshToken, _oAuthServerConfiguration.ClientId, _oAuthServerConfiguration.ClientSecret), cancellationToken);
		}
	}
}
