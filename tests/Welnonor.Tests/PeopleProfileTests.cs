/*
 * Tests the People tab and profile pages through a signed-in app session, checking list rows, tabs
 * and the five profile counters after follow, unfollow and removal actions. The expected numbers
 * match the accounts, place, review, favourite and follow seeded in Seed.Fill and the counts
 * Store.View derives from them.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Welnonor.Tests
{
    /// <summary>The People tab and the profiles: their tabs, follow / unfollow and the row actions of one's own lists.</summary>
    public class PeopleProfileTests
    {
        /// <summary>A profile's five counters (favourites, reviews, photos, following, followers).</summary>
        static string Counters(string screen) =>
            string.Join(" ", Regex.Matches(screen, @"^  (\d+)\r?$", RegexOptions.Multiline).Select(m => m.Groups[1].Value));

        [Fact]
        public void People_ListsNearbyPeople_SearchRefreshAndTapOpensTheProfile()
        {
            var session = AppSession.Start();
            var people = session.Run("tap 2");
            Assert.StartsWith("=== HomePage > PeoplePage", people);
            Assert.Contains("| Giulia Bianchi (", people);
            // 586 is what Store.Distance gives from 41.5085797, 13.3895637 to this account's
            // seeded location 41.5121, 13.3948. "2h" and the grey icon follow from its seeded last
            // activity two hours back.
            Assert.Contains("| Castro dei Volsci, IT (586 mt) | Image ic_circle_grey_24dp | Last online: 2h, ", people);
            // Searching the signed-in account's own surname gives an empty list.
            Assert.Contains("List of 0", session.Run("search Search People... = rossi"));
            Assert.Contains("| Giulia Bianchi (", session.Run("search Search People... = bianchi"));

            // Giulia signs in elsewhere: a pull to refresh shows her online.
            AppSession.SignInAs("giulia.bianchi@example.com", "password2");
            // After the other account signs in elsewhere, only a refresh shows the change.
            Assert.Contains("| Image ic_circle_green_24dp | Online", session.Run("refresh"));

            var profile = session.Run("tap Giulia Bianchi");
            Assert.StartsWith("=== ProfilePage", profile);
            Assert.Contains("Giulia Bianchi (", profile);
        }

        [Fact]
        public void OthersProfile_TabsLoad_UnfollowAsksFirst_FollowCounts()
        {
            var session = AppSession.Start();
            var profile = session.Run("tap 2", "tap Giulia Bianchi");
            Assert.Contains("| Caffè della Piazza | Espresso", profile);
            Assert.Contains("[1] Button \"Following\"", profile);
            // Someone else's profile offers no hold actions on its rows.
            Assert.DoesNotContain("(hold:", profile);
            Assert.Equal("1 1 0 0 1", Counters(profile));
            Assert.Contains("| Great cappuccino, friendly staff. |", session.Run("tap Reviews"));
            Assert.Contains("List of 0", session.Run("tap 5"));
            var followers = session.Run("tap Followers");
            Assert.Contains("| Mario Rossi (", followers);
            Assert.Contains("[1] Button \"Following\"", followers);

            Assert.Contains("You are already following Giulia Bianchi (", session.Run("tap 1"));
            Assert.Contains("[1] Button \"Following\"", session.Run("answer No"));
            // "answer No" keeps the follow; "Yes" unfollows, emptying the followers tab and
            // dropping the last counter and the signed-in account's following count to 0.
            var screen = session.Run("tap 1", "answer Yes");
            Assert.Contains("[1] Button \"Follow\"", screen);
            Assert.Contains("List of 0", screen);
            Assert.Equal("1 1 0 0 0", Counters(screen));
            Assert.Equal(0, App.Current.CurrentAccount.NoFollowings);

            // Following again needs no confirmation and restores the counts.
            screen = session.Run("tap 1");
            Assert.Contains("Toast (Info) Now you are following this account.", screen);
            Assert.Contains("| Mario Rossi (", screen);
            Assert.Equal("1 1 0 0 1", Counters(screen));
            Assert.Equal(1, App.Current.CurrentAccount.NoFollowings);
        }

        [Fact]
        public void OwnProfile_UnfollowFromFollowingList_GalleryShowsTheAvatar()
        {
            var session = AppSession.Start();
            var profile = session.Run("menu", "tap My profile");
            Assert.Contains("Mario Rossi (", profile);
            Assert.Contains("[1] Button \"Edit Profile\"", profile);
            Assert.DoesNotContain("Button \"Follow\"", profile);
            // The signed-in seed account follows one account and has no favourites, reviews,
            // photos or followers.
            Assert.Equal("0 0 0 1 0", Counters(profile));

            Assert.Contains("| Giulia Bianchi (", session.Run("tap Following"));
            // Holding a row on one's own Following list offers Remove, which unfollows at once.
            var screen = session.Run("hold Giulia Bianchi", "answer Remove");
            Assert.Contains("List of 0", screen);
            Assert.Equal("0 0 0 0 0", Counters(screen));
            Assert.Contains("Toast (Info) You are no longer following this account.", screen);

            session.Run("tap Edit Profile", "tap ic_add_a_photo_white_24dp", "answer Pick Photo from Gallery", "back");
            // A picture picked in Edit Profile appears in the Gallery tab as an image row.
            Assert.Matches(@"Row: Image [0-9a-f-]+\.png", session.Run("tap Gallery"));
        }

        [Fact]
        public void OwnProfile_RemoveFavouriteAndDeleteReview_StayGone()
        {
            var session = AppSession.Start("giulia.bianchi@example.com", "password2");
            var profile = session.Run("menu", "tap My profile");
            Assert.Contains("| Caffè della Piazza | Espresso", profile);
            Assert.Equal("1 1 0 0 1", Counters(profile));
            // Removing the favourite drops only the first counter.
            Assert.Equal("0 1 0 0 1", Counters(session.Run("hold Caffè della Piazza", "answer Remove")));
            var screen = session.Run("tap Reviews", "hold Great cappuccino", "answer Remove");
            Assert.Contains("List of 0", screen);
            Assert.Equal("0 0 0 0 1", Counters(screen));

            // Reopening the profile from the menu shows the favourite and review are still gone.
            screen = session.Run("back", "menu", "tap My profile");
            Assert.Contains("List of 0", screen);
            Assert.Equal("0 0 0 0 1", Counters(screen));
            Assert.Contains("List of 0", session.Run("tap Reviews"));
        }
    }
}
