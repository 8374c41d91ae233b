/*
 * Checks the home page's place list against the seeded data: three places with distances, search
 * filtering, adding a place, and pull-to-refresh. Changes made on the server as another account
 * through AppSession.CallAs reach the phone only after a "refresh List" command.
 */
using System.Net.Http;
using Xunit;

namespace Welnonor.Tests
{
    /// <summary>The places and people lists of the home page, and a new place.</summary>
    public class PlacesTests
    {
        [Fact]
        public void Places_ListedWithDistances_SearchedCleared()
        {
            var session = AppSession.Start();
            Assert.Contains("List of 3", session.Home);
            Assert.Contains("Caffè della Piazza", session.Home);
            // Distances under one kilometre show in metres, the rule RulesTests checks for
            // FormattedLastLocation.
            Assert.Contains("Castro dei Volsci, IT (85 mt)", session.Home);

            var found = session.Run("search Search a place = Trattoria");
            Assert.Contains("List of 1", found);
            Assert.Contains("Trattoria del Borgo", found);
            // Typing an empty search restores the full list.
            Assert.Contains("List of 3", session.Run("type Search a place ="));
        }

        [Fact]
        public void NewPlace_NeedsANameIsSavedAndListed_SameNameNearbyRefused()
        {
            var session = AppSession.Start();
            // Saving the empty form only shows a toast asking for a name.
            Assert.Contains("Toast (Info) Enter Asset Name", session.Run("tap ic_add_white_24dp", "tap Save"));
            var fillForm = new[] { "type 2 = Pizzeria #1", "tap Select main group category", "search Search = Food", "tap Food & Drink",
                "tap Select secondary group category (optional)", "type Search =", "tap Restaurant" };
            // fillForm is replayed later to build an identical place.
            session.Run(fillForm);

            var list = session.Run("tap Save");
            Assert.Contains("Toast (Info) Asset has been saved!", list);
            Assert.Contains("List of 4", list);
            Assert.Contains("Pizzeria #1", list);

            var form = session.Run("tap ic_add_white_24dp");
            // The add form opens empty and is not prefilled from the last save.
            Assert.DoesNotContain("Pizzeria #1", form);
            session.Run(fillForm);
            // A second place with the same name at the same spot is refused.
            Assert.Contains("Toast (Info) The selected place is already taken", session.Run("tap Save"));
        }

        [Fact]
        public void PullToRefresh_ReloadsPlacesAndPeople()
        {
            var session = AppSession.Start();
            AppSession.CallAs("giulia.bianchi@example.com", "password2", HttpMethod.Post, "catalog/asset/save",
                "{\"Name\":\"Bar Centrale\",\"Address\":{\"City\":\"Castro dei Volsci\",\"CountryCode\":\"IT\",\"Latitude\":41.5086,\"Longitude\":13.3896}}");
            Assert.Contains("Bar Centrale", session.Run("refresh List"));

            // Tab 2 is the people list. The distance shown here is the one the next refresh must
            // replace after the second account's location moves.
            Assert.Contains("(586 mt)", session.Run("tap 2"));
            AppSession.CallAs("giulia.bianchi@example.com", "password2", HttpMethod.Post, "account/setlastlocation",
                "{\"City\":\"Castro dei Volsci\",\"CountryCode\":\"IT\",\"Latitude\":41.5086,\"Longitude\":13.3906}");
            Assert.Contains("Giulia Bianchi", session.Run("refresh List"));
            // Phone.Screen reads the current screen without sending a command.
            Assert.DoesNotContain("(586 mt)", session.Phone.Screen());
        }
    }
}
