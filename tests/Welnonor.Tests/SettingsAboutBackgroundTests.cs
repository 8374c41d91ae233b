/*
 * Checks stored settings, the About page, and work the app does without taps: marking the account
 * online, posting the last location, and renewing an expired access token. The server's view is
 * read back as the second account through account/find, and the default account is picked from the
 * returned list. Tests that change static settings or the GPS position restore them in finally
 * blocks, so later tests start from the defaults.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Welnonor.Configuration;
using Welnonor.Core.Models.Response;
using Welnonor.Models;
using Xunit;

namespace Welnonor.Tests
{
    /// <summary>Settings, About, and the app's background work: keep-online, last location, token refresh.</summary>
    public class SettingsAboutBackgroundTests
    {
        /// <summary>Mario as Giulia finds him from the point, within dist metres; null when not found.</summary>
        static AccountProfileModel MarioSeenByGiulia(string point = "41.5085797/13.3895637/100000") =>
            JsonConvert.DeserializeObject<ResponseModel>(AppSession.CallAs("giulia.bianchi@example.com", "password2", HttpMethod.Get, "account/find/" + point))
                .DeserializeTo<List<AccountProfileModel>>().FirstOrDefault(a => a.FirstName == "Mario");

        /// <summary>
        /// Joins the states of all switches in screen order, e.g. "on on off off on".
        /// </summary>
        static string Switches(string screen) => string.Join(" ", Regex.Matches(screen, @"Switch (on|off)").Select(m => m.Groups[1].Value));

        [Fact]
        public void Settings_SwitchesAreStored_VisibilitySwitchesStayExclusive()
        {
            var session = AppSession.Start();
            try
            {
                // Switches two to four are the visibility choices, and exactly one is on. Toggling
                // the one already on leaves it on.
                Assert.Equal("on on off off on", Switches(session.Run("tap Settings")));
                Assert.Equal("on off on off on", Switches(session.Run("toggle Nobody")));
                Assert.Equal("on off on off on", Switches(session.Run("toggle Nobody")));
                Assert.Equal("on off off on on", Switches(session.Run("toggle Show only my friends")));
                Assert.Equal("off off off on off", Switches(session.Run("toggle Enable Notifications", "toggle Enable Geolocalization")));
                // The switches also write the static AppSettings.
                Assert.Equal(EntityVisibilityEnum.OnlyMyFriends, AppSettings.VisibilityOfItem);
                Assert.False(AppSettings.EnableNotifications);

                // A new start of the app reads them back from the phone's settings.
                session = AppSession.Start();
                // A fresh session shows the stored values. The finally block resets them because
                // they outlive the session.
                Assert.Equal("off off off on off", Switches(session.Run("tap Settings")));
            }
            finally
            {
                (AppSettings.EnableGeolocalization, AppSettings.EnableNotifications, AppSettings.VisibilityOfItem) = (true, true, EntityVisibilityEnum.Everyone);
            }
        }

        [Fact]
        public void About_ShowsTheApp_TermsLinkOpensTheWebAddress()
        {
            var session = AppSession.Start();
            var about = session.Run("menu", "tap About");
            Assert.StartsWith("=== AboutPage", about);
            foreach (var text in new[] { "  Welnonor\n", "Version 1.0 (1)", "2014, Welnonor. All rights reserved Sample Labs Ltd", "Welnonor helps you discover", "Realized by", "Example Studio Ltd" })
                Assert.Contains(text, about);
            // The terms link opens the server's api/ address in the browser.
            Assert.Contains("Browser opens " + AppSession.ServerUrl + "api/", session.Run("tap By creating an account"));
        }

        [Fact]
        public void Background_KeepOnlineMarksTheAccountOnlineEveryMinute()
        {
            var session = AppSession.Start();
            // Mario signs out on another device: the server has him offline.
            var other = AppSession.SignInAs("mario.rossi@example.com", "password1");
            // SignInAs returns the token JSON. Its refresh and access tokens drive the delete
            // call.
            AppSession.Call(HttpMethod.Delete, "auth/deleterefreshtoken/" + other["refresh_token"], (string)other["access_token"]);
            Assert.False(MarioSeenByGiulia().IsOnline);

            // Waiting 65 seconds covers one keep-online interval, after which the server has the
            // account online again.
            session.Run("wait 65");
            Assert.True(MarioSeenByGiulia().IsOnline);
        }

        [Fact]
        public void Background_NewPositionPostsTheLastLocation()
        {
            var session = AppSession.Start();
            // Before the GPS move, no account is found within 50 m of the new point.
            Assert.Null(MarioSeenByGiulia("41.53/13.42/50"));
            try
            {
                session.Run("gps 41.53 13.42");
                // After the move the account is found at that point at distance 0.
                Assert.Equal(0m, MarioSeenByGiulia("41.53/13.42/50").LastDistance);
            }
            finally
            {
                // Restores the seeded position so later tests see the usual distances.
                session.Run("gps 41.5085797 13.3895637");
            }
        }

        [Fact]
        public void Background_ExpiredTokenIsRefreshedOnTheNextCall_RefusedRefreshIsToasted()
        {
            // Tokens last 2 seconds here, so "wait 3" expires the current one before the refresh
            // call.
            var session = AppSession.Start(tokenLifetime: "2");
            var first = App.Current.AccessToken;
            var screen = session.Run("wait 3", "refresh 8");
            Assert.DoesNotContain("refresh not renewed", screen);
            Assert.Contains("Caffè della Piazza", screen);
            var renewed = App.Current.AccessToken;
            Assert.NotEqual(first.Token, renewed.Token);
            // Renewal replaces the access token but keeps the same refresh token.
            Assert.Equal(first.RefreshToken, renewed.RefreshToken);

            // The server forgets the refresh token: the next call after expiry cannot renew.
            AppSession.Call(HttpMethod.Delete, "auth/deleterefreshtoken/" + renewed.RefreshToken, renewed.Token);
            // With the refresh token gone, renewal fails and a toast reports it.
            Assert.Contains("Toast (Info) refresh not renewed", session.Run("wait 3", "refresh 8"));
        }
    }
}
