/*
 * Checks model and token helpers without driving the phone UI: distance and last-online
 * formatting, the age suffix of a full name, lenient JSON reading of responses, and access-token
 * expiry with its dictionary round trip. The assembly attribute turns off parallel runs for every
 * test class here, so tests sharing static settings and the server never overlap.
 */
using System;
using System.Collections.Generic;
using Welnonor.Core.Auth;
using Welnonor.Core.Models.Common;
using Welnonor.Core.Models.Response;
using Welnonor.Models;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welnonor.Tests
{
    /// <summary>
    /// Rules the app relies on that need no phone.
    /// </summary>
    public class RulesTests
    {
        /// <summary>
        /// A shared read-only address with only City and CountryCode set.
        /// </summary>
        static readonly AddressModel Castro = new AddressModel { City = "Castro dei Volsci", CountryCode = "IT" };

        [Fact]
        public void FormattedLastLocation_UsesMetresBelowOneKilometreAndKilometresFrom()
        {
            Assert.Equal("Castro dei Volsci, IT", Castro.FormattedLastLocation(0));
            Assert.Equal("Castro dei Volsci, IT (999 mt)", Castro.FormattedLastLocation(999));
            // 2500 m shows as 2.50 km in the current culture's N2 format, so the expected text
            // uses the same string.Format.
            Assert.Equal(string.Format("Castro dei Volsci, IT ({0:N2} km)", 2.5m), Castro.FormattedLastLocation(2500));
        }

        [Fact]
        public void FullName_AddsAgeOnlyOnceTheBirthdayHasPassed()
        {
            var today = DateTime.Today;
            // One day short of thirty years, the birthday has not passed, so the age is 29.
            var account = new AccountProfileModel { FirstName = "Anna", LastName = "Rossi", DateOfBirth = today.AddYears(-30).AddDays(1) };
            Assert.Equal("Anna Rossi (29)", account.FullName());
            account.DateOfBirth = today.AddYears(-30);
            Assert.Equal("Anna Rossi (30)", account.FullName());
            // A birth date in the future adds no age. With no first name and no birth date, only
            // the last name remains.
            account.DateOfBirth = today.AddDays(1);
            Assert.Equal("Anna Rossi", account.FullName());
            Assert.Equal("Rossi", new AccountProfileModel { LastName = "Rossi" }.FullName());
        }

        [Fact]
        public void FormattedLastOnline_ShowsMinutesHoursDaysThenTheDate()
        {
            // Starts the phone host with an empty account guid before any formatting runs.
            Welnonor.Configuration.AppSettings.AccountGuid = string.Empty;
            Welnonor.Host.Phone.Start();
            var now = DateTime.UtcNow;
            Assert.Equal("Online", new AccountProfileModel { IsOnline = true }.FormattedLastOnline());
            // The extra half minute keeps each value clear of a unit boundary: 1565.5 minutes is
            // 1440 + 120 + 5.5, which shows as 1d, 2h, 5m.
            Assert.Equal("Last online: 5m Ago", new AccountProfileModel { LastActivityDateUtc = now.AddMinutes(-5.5) }.FormattedLastOnline());
            Assert.Equal("Last online: 1h, 30m Ago", new AccountProfileModel { LastActivityDateUtc = now.AddMinutes(-90.5) }.FormattedLastOnline());
            Assert.Equal("Last online: 1d, 2h, 5m Ago", new AccountProfileModel { LastActivityDateUtc = now.AddMinutes(-1565.5) }.FormattedLastOnline());
            var longAgo = now.AddDays(-40);
            // Forty days back shows the date in dd MMM yyyy instead of a duration.
            Assert.Equal("Last online: " + longAgo.ToString("dd MMM yyyy"), new AccountProfileModel { LastActivityDateUtc = longAgo }.FormattedLastOnline());
        }

        [Fact]
        public void DeserializeTo_GivesDefaultForBadOrEmptyJson()
        {
            // Malformed JSON and an empty response both give null rather than throwing.
            Assert.Null(new ResponseModel(ResponseCode.OK, "{not json").DeserializeTo<AssetModel>());
            Assert.Null(new ResponseModel().DeserializeTo<AssetModel>());
            Assert.Equal("Bar", new ResponseModel(ResponseCode.OK, "{\"Name\":\"Bar\"}").DeserializeTo<AssetModel>().Name);
        }

        [Fact]
        public void AccessToken_RefreshesOnlyOnceExpired_AndSurvivesTheStoreDictionary()
        {
            // No expiry date never asks for a refresh. An expiry one second in the past does.
            Assert.False(new AccessToken("t", "Bearer", null, "g", null, "r").ShouldBeRefreshed());
            Assert.False(new AccessToken("t", "Bearer", null, "g", DateTime.Now.AddMinutes(5), "r").ShouldBeRefreshed());
            var expired = new AccessToken("t", "Bearer", "s", "g", DateTime.Now.AddSeconds(-1), "r");
            Assert.True(expired.ShouldBeRefreshed());

            // ToDictionary and the dictionary constructor round-trip every field, expiry included,
            // so the copy is still due for refresh.
            var copy = new AccessToken(new Dictionary<string, string>(expired.ToDictionary()));
            Assert.Equal(("t", "Bearer", "g", "r"), (copy.Token, copy.TokenType, copy.AccountGuid, copy.RefreshToken));
            Assert.Equal(expired.ExpirationDate, copy.ExpirationDate);
            Assert.True(copy.ShouldBeRefreshed());
        }
    }
}
