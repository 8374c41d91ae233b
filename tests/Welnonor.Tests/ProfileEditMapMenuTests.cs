/*
 * Covers the signed-in account's own profile form, avatar picking, the map's city picker and the
 * side menu, all through AppSession commands and the screen text they return. OpenEdit reaches the
 * edit form by the menu path, so a test can call it from any page. The edit test saves, then logs
 * out and signs back in with the new email. This proves the changes were stored on the server
 * rather than only shown.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Welnonor.Tests
{
    /// <summary>Editing one's own profile and avatar, picking the location on the map, and the side menu.</summary>
    public class ProfileEditMapMenuTests
    {
        /// <summary>
        /// Returns the edit form's screen after three navigation steps.
        /// </summary>
        static string OpenEdit(AppSession session) => session.Run("menu", "tap My Profile", "tap Edit Profile");

        [Fact]
        public void EditProfile_ChecksTheFormThenSavesToTheServer()
        {
            var session = AppSession.Start();
            var screen = OpenEdit(session);
            Assert.StartsWith("=== ProfileEditPage", screen);
            // The picker has an empty label, and its shown value is the current gender.
            Assert.Contains("Picker \"\" = Male (", screen);

            // Validation goes in this order: empty first name, then a malformed email, then an
            // email owned by another account. The last one opens an alert, which is answered OK
            // below.
            Assert.Contains("Toast (Info) Enter First Name", session.Run("type Enter First Name = ", "tap Save"));
            Assert.Contains("Toast (Info) Email address you've entered is not valid", session.Run("type Enter First Name = Marco", "type Email = marco@", "tap Save"));
            Assert.Contains("belongs to another account", session.Run("type Email = giulia.bianchi@example.com", "tap Save"));

            // The pick and date commands set the picker and date controls by their labels.
            session.Run("answer OK", "type Email = marco.rossi@example.com", "type Enter Last Name = Neri", "type Enter Phone Number = +390001",
                "pick Gender = Female", "date Date of birth = 1991-02-03");
            Assert.Contains("Toast (Info) Saved", session.Run("tap Save"));

            session.Run("menu", "tap Logout", "answer Yes");
            // Signing in with the new email and the unchanged password proves the email change
            // reached the server.
            Assert.StartsWith("=== HomePage", session.SignIn("marco.rossi@example.com", "password1"));
            screen = OpenEdit(session);
            // The profile page behind the form shows the new full name. The form screen captured
            // before going back holds the stored phone, gender and date.
            Assert.Contains("Marco Neri", session.Run("back"));
            Assert.Contains("Entry \"Enter Phone Number\" = \"+390001\"", screen);
            Assert.Contains("Picker \"\" = Female (", screen);
            Assert.Contains("Date = 1991-02-03", screen);
        }

        [Fact]
        public void EditProfile_PickedPhotoIsUploadedAndShown_CancelUploadsNothing()
        {
            var session = AppSession.Start();
            OpenEdit(session);
            Assert.Contains("Choose a profile photo", session.Run("tap male_default_48dp.png"));
            // Cancel keeps the default image and shows no toast, so nothing was uploaded.
            var screen = session.Run("answer Cancel");
            Assert.Contains("Tap: Image male_default_48dp.png", screen);
            Assert.DoesNotContain("Toast", screen);

            screen = session.Run("tap male_default_48dp.png", "answer Pick Photo from Gallery");
            Assert.Contains("Toast (Info) Saved", screen);
            // The new avatar's file name is read from the screen so that later pages can be
            // checked for the same image.
            var avatar = Regex.Match(screen, @"Tap: Image (\S+)").Groups[1].Value;
            Assert.NotEqual("male_default_48dp.png", avatar);
            Assert.Contains("Image " + avatar, session.Run("back"));
            // Both the profile page and the side menu show the new avatar.
            Assert.Contains("Image " + avatar, session.Run("menu"));
        }

        [Fact]
        public void Map_ShowsPinsAndUsesThePannedCity_ListsReload()
        {
            var session = AppSession.Start();
            var map = session.Run("tap center_my_location");
            Assert.Contains("Pin \"Caffè della Piazza\"", map);
            Assert.Contains("Pin \"Belvedere della Valle\"", map);
            Assert.Contains("Button \"Use Castro dei Volsci\"", map);
            // Panning changes the city that the Use button offers.
            Assert.Contains("Button \"Use Frosinone\"", session.Run("pan 41.6399 13.3426"));

            var home = session.Run("tap Use Frosinone");
            Assert.StartsWith("=== HomePage > PlaceListPage: Frosinone", home);
            // Distances are now measured from Frosinone, so the place shows in km.
            Assert.Contains("Castro dei Volsci, IT (15.16 km)", home);
            Assert.Contains("Frosinone", session.Run("menu"));

            // From the people tab the map shows people pins instead of places.
            map = session.Run("back", "tap 2", "tap center_my_location");
            Assert.Contains("Pin \"Giulia Bianchi", map);
            Assert.DoesNotContain("Pin \"Caffè", map);
            // Coordinates with no known city label the button "Use Unknow". Using it gives an
            // empty people list.
            Assert.Contains("Button \"Use Unknow\"", session.Run("pan 10 10"));
            home = session.Run("tap Use Unknow");
            Assert.StartsWith("=== HomePage > PeoplePage: Unknow", home);
            Assert.Contains("List of 0", home);
        }

        [Fact]
        public void SideMenu_EachEntryOpensItsPageOrTab()
        {
            var session = AppSession.Start();
            Assert.StartsWith("=== HomePage > PeoplePage", session.Run("menu", "tap People"));
            Assert.StartsWith("=== HomePage > NotificationPage", session.Run("menu", "tap Notifications"));
            Assert.StartsWith("=== HomePage > PlaceListPage", session.Run("menu", "tap Home"));
            Assert.StartsWith("=== SettingsPage", session.Run("menu", "tap Settings"));
            Assert.StartsWith("=== AboutPage", session.Run("menu", "tap About"));
            Assert.StartsWith("=== HomePage > PeoplePage", session.Run("menu", "tap People"));
            Assert.Contains("Mario Rossi", session.Run("menu", "tap My Profile"));
            Assert.StartsWith("=== HomePage > NotificationPage", session.Run("menu", "tap Notifications"));
            // The menu entry named after the current city opens the map.
            Assert.StartsWith("=== MapPage", session.Run("menu", "tap Castro dei Volsci"));
        }
    }
}
