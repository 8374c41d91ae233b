/*
 * Drives the app through AppSession text commands such as "tap", "type", "back" and "answer", and
 * checks the screen text each Run returns for a place's page. StartsWith on "=== PageName" checks
 * which page is on top after a step. Contains checks look for toasts, rows and buttons. Each test
 * starts its own session and builds the state it needs, such as follows, check-ins, reviews and
 * photos. Some tests also call the server directly as a second account to create data the phone
 * must then show.
 */
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Welnonor.Tests
{
    /// <summary>A place's page: favourite, check-in, reviews, rating, people, photos and editing.</summary>
    public class PlaceDetailsTests
    {
        [Fact]
        public void FavouriteAndCheckIn_ToastAndCount_AgainSoonAndTooFarToast()
        {
            var session = AppSession.Start();
            // The screen text begins with a header naming the page and the place, then shows the
            // address and the map pin with its coordinates, which the next three assertions read.
            var place = session.Run("tap Trattoria del Borgo");
            Assert.StartsWith("=== PlaceDetailsPage: Trattoria del Borgo", place);
            Assert.Contains("Via del Borgo 12", place);
            Assert.Contains("Pin \"Trattoria del Borgo\" at 41.5104, 13.3925", place);

            Assert.Contains("Toast (Info) Asset is now followed", session.Run("tap Favorite"));
            // The button is now labelled Followed, and tapping it again takes the already-followed
            // path instead of adding a second follow.
            Assert.Contains("Toast (Info) Asset already followed", session.Run("tap Followed"));
            // The side menu counts followed assets, so one follow shows 1.
            Assert.Contains("  1\n  Followed assets", session.Run("menu"));
            session.Run("back");

            // The first check-in succeeds. An immediate second one at the same place is refused,
            // without any time set by the test.
            Assert.Contains("Toast (Info) You are registered on this asset", session.Run("tap Check-in"));
            Assert.Contains("Toast (Info) You've been here at this localization some time ago", session.Run("tap Check-in"));

            // Moved to Frosinone (about 15 km away) on the map.
            session.Run("back", "tap center_my_location", "pan 41.64 13.35", "tap Use Frosinone", "tap Belvedere della Valle");
            // Away from the place, check-in is refused by distance, and Review without a check-in
            // here is refused with the toast asserted next.
            Assert.Contains("Toast (Info) You are not near the asset position", session.Run("tap Check-in"));
            Assert.Contains("Toast (Info) Your review has been reported as inappropriate", session.Run("tap Review"));

            // No reply from the service: the check-in does nothing and can be tried again.
            AppSession.StopServer();
            // A disabled button shows "(disabled)" in the screen text, so its absence means
            // Check-in is enabled again after the failed call.
            var screen = session.Run("tap Check-in");
            Assert.DoesNotContain("crashed", screen);
            Assert.DoesNotContain("\"Check-in\" (disabled)", screen);
        }

        [Fact]
        public void Review_OnlyAfterCheckIn_ComesFirst_RateThanks()
        {
            var session = AppSession.Start();
            session.Run("tap Caffè della Piazza");
            // Before any check-in both are refused: Rate shows a toast, and Review does not open
            // the entry field.
            Assert.Contains("Toast (Info) Your review has been reported as inappropriate", session.Run("tap Rate"));
            Assert.DoesNotContain("Enter Review", session.Run("tap Review"));

            // After check-in, Review opens the Enter Review entry, which is filled before Send.
            session.Run("tap Check-in", "tap Review", "type Enter Review = Buona colazione");
            var screen = session.Run("tap Send");
            Assert.Contains("Toast (Info) Review inserted with success", screen);
            // The new review is placed before the review already on the page, and the entry field
            // closes after sending.
            Assert.True(screen.IndexOf("Buona colazione") < screen.IndexOf("Great cappuccino"));
            Assert.DoesNotContain("Enter Review", screen);

            // The first Rate opens the rating page with its rows. Tapping Rate there submits and
            // returns to the details page with a thanks toast.
            var rating = session.Run("tap Rate");
            Assert.StartsWith("=== PlaceRatingPage: Caffè della Piazza", rating);
            Assert.Contains("Row: Friendliness and speed | Service", rating);
            screen = session.Run("tap Rate");
            Assert.StartsWith("=== PlaceDetailsPage", screen);
            Assert.Contains("Toast (Info) Thanks for your feedback.", screen);

            // Tapping an existing review opens its author's profile.
            Assert.StartsWith("=== ProfilePage", screen = session.Run("tap Great cappuccino"));
            Assert.Contains("Giulia Bianchi", screen);
        }

        [Fact]
        public void BoardAndWhoIsHere_ListPeople_TapOpensProfile()
        {
            var session = AppSession.Start();
            // A place that another client saved without an address, and Giulia follows, has nobody here.
            var giulia = AppSession.SignInAs("giulia.bianchi@example.com", "password2");
            // The save uses the second account's token and sends no Address. The response Message
            // is itself JSON holding the new AssetGuid, hence the second parse.
            var saved = JObject.Parse(AppSession.Call(HttpMethod.Post, "catalog/asset/save", (string)giulia["access_token"], "{\"Name\":\"Festa di Paese\"}"));
            var place = (string)JObject.Parse((string)saved["Message"])["AssetGuid"];
            // The path is place guid, then account guid, then the relationship name.
            AppSession.Call(HttpMethod.Get, $"catalog/asset/setaccountrelationship/{place}/{giulia["account_guid"]}/Favorite", (string)giulia["access_token"]);
            var board = session.Run("tap Caffè della Piazza", "tap Check-in", "tap Announcements");
            Assert.StartsWith("=== PlacePeoplePage: Announcements", board);
            // IndexOf greater than zero proves the default account is listed, and listed before
            // the second account.
            Assert.True(board.IndexOf("Mario Rossi") > 0 && board.IndexOf("Mario Rossi") < board.IndexOf("Giulia Bianchi"));
            Assert.StartsWith("=== ProfilePage", session.Run("tap Giulia Bianchi"));

            // Two backs leave the profile and the board and return to the place's page.
            var here = session.Run("back", "back", "tap Who is here");
            Assert.StartsWith("=== PlacePeoplePage: Who is here", here);
            Assert.Contains("Row: Image male_default_48dp.png | Giulia Bianchi", here);
            Assert.Contains("Giulia Bianchi", session.Run("tap Giulia Bianchi"));
            // The place without an address.
            here = session.Run("tap Festa di Paese", "tap Who is here");
            Assert.DoesNotContain("crashed", here);
            Assert.StartsWith("=== PlacePeoplePage: Who is here", here);
        }

        [Fact]
        public void Photo_AppearsInAlbum_OnlyTheAuthorDeletesAfterConfirming_OpensAuthor()
        {
            var session = AppSession.Start("giulia.bianchi@example.com", "password2");
            // The second account adds photo 1 and logs out, so the same phone can sign in as the
            // default account.
            session.Run("tap Caffè della Piazza", "tap Photo", "answer 1", "menu", "tap Logout", "answer Yes");
            session.SignIn("mario.rossi@example.com", "password1");
            var image = session.Run("tap Caffè della Piazza", "tap Media", "tap 1");
            Assert.Contains("Giulia Bianchi", image);
            // A photo by another author has no delete icon.
            Assert.DoesNotContain("ic_delete_white_24dp", image);

            var screen = session.Run("back", "back", "tap Photo", "answer 1");
            Assert.Contains("Toast (Info) Saved", screen);
            var album = session.Run("tap Media");
            // Counting "Row: Image" occurrences gives the album size: two photos once this account
            // adds its own.
            Assert.Equal(2, album.Split("Row: Image").Length - 1);

            image = session.Run("tap 1");
            // Item 1 now opens this account's own photo, shown with its author's row, which links
            // to the profile.
            Assert.Contains("Tap: Image male_default_48dp.png | Mario Rossi", image);
            Assert.StartsWith("=== ProfilePage", session.Run("tap Mario Rossi"));
            session.Run("back", "tap ic_delete_white_24dp");
            // Answering No keeps the image page. Only Yes deletes the photo and returns to the
            // album with one photo left.
            Assert.StartsWith("=== ImagePage", session.Run("answer No"));
            screen = session.Run("tap ic_delete_white_24dp", "answer Yes");
            Assert.StartsWith("=== ImagesAlbumPage", screen);
            Assert.Equal(1, screen.Split("Row: Image").Length - 1);
        }

        [Fact]
        public void Edit_OnlyForTheOwner_SavesChanges()
        {
            var session = AppSession.Start();
            // On a place the account does not own, Edit is shown disabled.
            Assert.Contains("[1] Edit (disabled)", session.Run("tap Trattoria del Borgo"));
            // Entries are typed by index: the second becomes the page title, and the third appears
            // on the page and in the list row.
            session.Run("back", "tap Caffè della Piazza", "tap Edit", "type 2 = Caffè Nuovo", "type 3 = Cornetti caldi");
            var screen = session.Run("tap Save");
            Assert.StartsWith("=== PlaceDetailsPage: Caffè Nuovo", screen);
            Assert.Contains("Toast (Info) Asset has been saved!", screen);
            Assert.Contains("Cornetti caldi", screen);
            // Going back to the list shows the row updated with the new name and text.
            Assert.Contains("Row: Image place_default_48dp.png | Caffè Nuovo | Cornetti caldi", session.Run("back"));
        }
    }
}
