/*
 * Builds the four form fields of an OAuth2 refresh_token grant from the values captured at
 * construction, and returns a new dictionary on each call; unlike the password grant, it never
 * sends a scope.
 */
using System.Collections.Generic;

namespace Welnonor.Core.Auth
{
    /// <summary>
    /// OAuth2 refresh_token grant: swaps a refresh token for a new access token.
    /// </summary>
    public class RefreshAccessTokenRequest : TokenRequest
    {
        readonly string _refreshToken;
        readonly string _clientId;
        readonly string _clientSecret;

        public RefreshAccessTokenRequest(string refreshToken, string clientId, string clientSecret)
        {
            _refreshToken = refreshToken;
            _clientId = clientId;
            _clientSecret = clientSecret;
        }

        public override Dictionary<string, string> GetParameters()
        {
            return new Dictionary<string, string>
            {
                { "grant_type", "refresh_token" },
                { "refresh_token", _refreshToken },
                { "client_id", _clientId },
                { "client_secret", _clientSecret }
            };
        }
    }
}
