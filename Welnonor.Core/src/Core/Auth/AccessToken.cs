/*
 * Holds an OAuth access token together with its type, scope, account id, optional expiry and
 * refresh token, and carries it through a string dictionary. ToDictionary writes each field under
 * a fixed key, and the dictionary constructor reads them back, so both must keep using the same
 * key constants. The expiry is written in the round-trip "o" format with the invariant culture. It
 * is parsed back with RoundtripKind, so the DateTime keeps the Kind it was stored with.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Welnonor.Core.Auth
{
    /// <summary>
    /// An OAuth access token with its refresh token and the account it belongs to. It travels to the
    /// account store as a dictionary of strings.
    /// </summary>
    public class AccessToken
    {
        #region Constants
        /// <summary>
        /// These keys are the only link between ToDictionary and the dictionary constructor;
        /// renaming one makes earlier stored tokens read back with that field null.
        /// </summary>
        const string TokenKey = "access_token";
        const string TokenTypeKey = "token_type";
        const string ScopeKey = "scope";
        const string AccountGuidKey = "account_guid";
        const string ExpirationDateKey = "expiration_date";
        const string RefreshTokenKey = "refresh_token";
        #endregion

        #region Constructors
        public AccessToken(string token, string tokenType, string scope, string accountGuid, DateTime? expirationDate, string refreshToken)
        {
            Token = token;
            TokenType = tokenType;
            Scope = scope;
            AccountGuid = accountGuid;
            ExpirationDate = expirationDate;
            RefreshToken = refreshToken;
        }

        public AccessToken(IDictionary<string, string> properties)
        {
            // Read turns a null dictionary or a missing key into null for that property instead of
            // throwing, so a partial dictionary still builds a token.
            Token = Read(properties, TokenKey);
            TokenType = Read(properties, TokenTypeKey);
            Scope = Read(properties, ScopeKey);
            AccountGuid = Read(properties, AccountGuidKey);
            RefreshToken = Read(properties, RefreshTokenKey);
            DateTime expirationDate;
            // A missing, null or unparseable expiration leaves ExpirationDate null, and
            // ShouldBeRefreshed then reports false for the token.
            if (DateTime.TryParse(Read(properties, ExpirationDateKey), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out expirationDate))
                ExpirationDate = expirationDate;
        }
        #endregion

        #region Properties
        public string Token { get; private set; }

        public string TokenType { get; private set; }

        public string Scope { get; private set; }

        public string AccountGuid { get; private set; }

        public DateTime? ExpirationDate { get; private set; }

        public string RefreshToken { get; private set; }
        #endregion

        #region Methods
        /// <summary>
        /// True once the expiration date has passed; a token without one never expires.
        /// </summary>
        public bool ShouldBeRefreshed()
        {
            return ExpirationDate.HasValue && ExpirationDate.Value <= DateTime.Now;
        }

        public Dictionary<string, string> ToDictionary()
        {
            return new Dictionary<string, string>
            {
                { TokenKey, Token },
                { TokenTypeKey, TokenType },
                { ScopeKey, Scope },
                { AccountGuidKey, AccountGuid },
                { ExpirationDateKey, ExpirationDate?.ToString("o", CultureInfo.InvariantCulture) },
                { RefreshTokenKey, RefreshToken }
            };
        }

        static string Read(IDictionary<string, string> properties, string key)
        {
            string value;
            return properties != null && properties.TryGetValue(key, out value) ? value : null;
        }
        #endregion
    }
}
