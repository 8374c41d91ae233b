/*
 * Maps a deserialized JSON token response onto an AccessToken.
 */
using System;

namespace Welnonor.Core.Auth
{
	public class AccessTokenResponse
	{
		public string access_token { get; set; }

		public string refresh_token { get; set; }

		public string token_type { get; set; }

		public int? expires_in { get; set; }

		public string account_guid { get; set; }

		public string scope { get; set; }

		/// <summary>
		/// Computed from local time on each read, so expires_in of 3600 gives now plus one hour;
		/// null when expires_in is absent.
		/// </summary>
		DateTime? ExpirationDate
		{
			get
			{
				if (expires_in.HasValue)
				{
					return DateTime.Now.AddSeconds(expires_in.Value);
				}
				return null;
			}
		}

		public AccessToken ToAccessToken()
		{
			return new AccessToken(access_token, token_type, scope, account_guid, ExpirationDate, refresh_token);
		}
	}
}
