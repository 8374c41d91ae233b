/*
 * Tests registration, sign-in, the signed-in home page and sign-out by driving an app session with
 * text commands and checking the screen text each returns. Each test opens its own session with
 * AppSession.Start, where email: null leaves the session at a screen that offers Register and Sign
 * In. AppSession.RefreshToken asks whether the server still knows a refresh token, and
 * AppSession.StopServer cuts the app off from it.
 */
using Xunit;

namespace Welnonor.Tests
{
    /// <summary>Registering, signing in and out, and the home page a signed-in account lands on.</summary>
    public class AccountTests
    {
        [Fact]
        public void Register_ChecksTheFormThenSignsInAsTheNewAccount()
        {
            var session = AppSession.Start(email: null);
            session.Run("tap Register", "type First Name = Lu", "type Last Name = Verdi");
            // With only two letters in the first name the form refuses the sign-up with a toast;
            // the later steps fill in valid values one at a time.
            Assert.Contains("Toast (Info) Enter First Name", session.Run("tap Sign Up"));
            session.Run("type First Name = Luca", "type Email or Phone Number = luca.verdi@", "type Password = secret123");
            // An address that ends at the "@" is refused by the app before anything is sent.
            Assert.Contains("Toast (Info) Email address you've entered is not valid", session.Run("tap Sign Up"));
            session.Run("type Email or Phone Number = luca.verdi@example.com", "pick Gender = Female", "date Date of birth = 1995-03-04");

            // With every field valid, Sign Up both registers and signs in, landing on the place
            // list headed by the seed data's town.
            var home = session.Run("tap Sign Up");
            Assert.StartsWith("=== HomePage > PlaceListPage: Castro dei Volsci", home);
            Assert.Contains("Luca Verdi (", session.Run("menu"));

            session.Run("tap Logout", "answer Yes");
            // Signing out and back in with the new credentials shows the account was kept, not
            // just held in the session.
            Assert.StartsWith("=== HomePage", session.SignIn("luca.verdi@example.com", "secret123"));
        }

        [Fact]
        public void Register_ShowsTheServersRefusalOfATakenEmail()
        {
            var session = AppSession.Start(email: null);
            // The address belongs to a seeded account, so the refusal comes back as an alert and
            // the register page stays open.
            var screen = session.Run("tap Register", "type Email or Phone Number = mario.rossi@example.com", "type Password = secret123",
                "type First Name = Mario", "type Last Name = Rossi", "tap Sign Up");
            Assert.StartsWith("=== RegisterPage", screen);
            Assert.Contains("Alert \"Register\"", screen);
        }

        [Fact]
        public void SignIn_WrongPasswordAndServerDownEachShowTheirAlert()
        {
            var session = AppSession.Start(email: null);
            var screen = session.SignIn("mario.rossi@example.com", "wrong");
            Assert.Contains("Alert \"Login\": Login or password is not correct", screen);

            AppSession.StopServer();
            // "answer OK" closes the wrong-password alert before the retry, so the retry's message
            // is not mixed up with it.
            screen = session.Run("answer OK", "tap Sign In");
            Assert.Contains("Location Services is not available", screen);
        }

        [Fact]
        public void Home_LoadsProfileAndLocation_RewardToastOncePerDay()
        {
            var session = AppSession.Start();
            // The first home page of the day shows the reward toast.
            Assert.Contains("Toast (Info) Increase your points daily.", session.Home);
            var menu = session.Run("menu");
            Assert.Contains("Mario Rossi (", menu);
            Assert.Contains("Castro dei Volsci", menu);
            Assert.Contains("Reward Points", menu);

            session.Run("tap Logout", "answer Yes");
            // A second sign-in in the same session must not show the toast again.
            var home = session.SignIn("mario.rossi@example.com", "password1");
            Assert.StartsWith("=== HomePage > PlaceListPage: Castro dei Volsci", home);
            Assert.DoesNotContain("Increase your points daily", home);
        }

        [Fact]
        public void Logout_DecliningKeepsTheAccount_ConfirmingReturnsToWelcome()
        {
            var session = AppSession.Start();
            Assert.Contains("Are you sure you want to logout?", session.Run("menu", "tap Logout"));
            Assert.StartsWith("=== HomePage", session.Run("answer No"));
            var refreshToken = App.Current.AccessToken.RefreshToken;
            // Declining keeps the refresh token known to the server.
            Assert.NotNull(AppSession.RefreshToken(refreshToken));

            Assert.StartsWith("=== WelcomePage", session.Run("menu", "tap Logout", "answer Yes"));
            Assert.Null(AppSession.RefreshToken(refreshToken));
            // After confirming, the token is gone from the server, and a fresh signed-out start
            // opens on the welcome page.
            Assert.StartsWith("=== WelcomePage", AppSession.Start(email: null).Phone.Screen());
        }
    }
}
