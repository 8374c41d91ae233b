/*
 * Settings for the OAuth server, namely addresses, client credentials and a timeout, fixed at
 * construction.
 */
using System;

namespace Welnonor.Core.Auth
{
	public class OAuthServerConfiguration
	{
        public OAuthServerConfiguration(string baseUrl, string tokenUri, string deleteRefreshTokenUri, string clientId, string clientSecret, int serverTimeout)
		{
			// Throws if either string is not an absolute URI.
			BaseUrl = new Uri(baseUrl);
			TokenUri = new Uri(tokenUri);
			DeleteRefreshTokenUri = deleteRefreshTokenUri;
			ClientId = clientId;
			ClientSecret = clientSecret;
			ServerTimeout = serverTimeout;
		}

		public Uri BaseUrl { get; private set; }

		public Uri TokenUri { get; private set; }

		public string DeleteRefreshTokenUri { get; private set; }

		public string ClientId { get; private set; }

		public string ClientSecret { get; private set; }

		public int ServerTimeout { get; private set; }

		public string GetAbsoluteUri(string relativeUri)
		{
			return BaseUrl + relativeUri;
		}
	}
}
