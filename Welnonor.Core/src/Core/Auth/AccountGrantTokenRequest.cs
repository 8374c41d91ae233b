/*
 * Builds the form fields of an OAuth2 password grant from the username, password, client id and
 * secret captured at construction, and returns a new dictionary on each call.
 */
using System.Collections.Generic;

namespace Welnonor.Core.Auth
{
    /// <summary>
    /// OAuth2 password grant: the account's e-mail or phone number and its password.
    /// </summary>
    public class AccountGrantTokenRequest : TokenRequest
    {
        readonly string _username;
        readonly string _password;
        readonly string _clientId;
        readonly string _clientSecret;
        readonly string _scope;

        public AccountGrantTokenRequest(string username, string password, string clientId, string clientSecret, string scope)
        {
            _username = username;
            _password = password;
            _clientId = clientId;
            _clientSecret = clientSecret;
            _scope = scope;
        }

        public override Dictionary<string, string> GetParameters()
        {
            var parameters = new Dictionary<string, string>
            {
                { "grant_type", "password" },
                { "username", _username },
                { "password", _password },
                { "client_id", _clientId },
                { "client_secret", _clientSecret }
            };
            // Scope is sent only when it is non-empty, so null and "" both leave the field out;
            // the other five fields are always added, even when their value is null.
            if (!string.IsNullOrEmpty(_scope))
                parameters.Add("scope", _scope);
            return parameters;
        }
    }
}
