/*
 * Base for token requests: each subclass supplies its form fields, and ToRequestMessage wraps them
 * in a URL-encoded POST to the given endpoint.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Welnonor.Core.Auth
{
	public abstract class TokenRequest
	{
		public HttpRequestMessage ToRequestMessage(Uri endpoint)
		{
			var parameters = new List<KeyValuePair<string, string>>();
			foreach (var kvp in GetParameters())
			{
				parameters.Add(new KeyValuePair<string, string>(kvp.Key, kvp.Value));
			}
			var content = new FormUrlEncodedContent(parameters);
			content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
			var msg = new HttpRequestMessage(HttpMethod.Post, endpoint);
			msg.Content = content;
			return msg;
		}

		/// <summary>
		/// Called once per message; its keys become the form field names.
		/// </summary>
		public abstract Dictionary<string, string> GetParameters();
	}
}
