using Welnonor.Configuration;
using Welnonor.Host;
using Xunit;

namespace Welnonor.Tests
{
    /// <summary>
    /// The app started on the phone stand-in, signed out; no server is needed for these screens.
    /// </summary>
    public class HostTests
    {
        [Fact]
        public void SignedOut_WelcomeLeadsToLoginWhoseSignInWaitsForBothFields()
        {
            // Must be cleared before Phone.Start so the app opens signed out.
            AppSettings.AccountGuid = string.Empty;
            var phone = Phone.Start();

            var welcome = phone.Screen();
            Assert.StartsWith("=== WelcomePage ===", welcome);
            Assert.Contains("Welnonor helps you discover inspiring places", welcome);
            Assert.Contains("[1] Button \"Sign In\"", welcome);
            Assert.Contains("[2] Button \"Register\"", welcome);

            var login = phone.Run("tap Sign In");
            Assert.StartsWith("=== LoginPage ===", login);
            Assert.Contains("[1] Entry \"Email or Phone Number\" = \"\"", login);
            Assert.Contains("[3] Button \"Sign In\" (disabled)", login);
            Assert.Contains("Button \"Sign In\" (disabled)", phone.Run("type Email or Phone Number = mario.rossi@example.com"));
            Assert.Contains("[2] Entry \"Password\" = \"*********\"", login = phone.Run("type Password = password1"));
            // The "\n" right after the label proves no "(disabled)" suffix follows.
            Assert.Contains("[3] Button \"Sign In\"\n", login);
            // "type 1 = " empties entry 1 by its index, which disables the button again.
            Assert.Contains("Button \"Sign In\" (disabled)", phone.Run("type 1 = "));

            Assert.StartsWith("=== WelcomePage ===", phone.Run("back"));
        }
    }
}
