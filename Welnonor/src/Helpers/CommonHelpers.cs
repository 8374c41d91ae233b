/*
 * Opens or closes the app's side menu by setting IsPresented on the root master-detail page.
 */
namespace Welnonor.Helpers
{
    public class CommonHelpers
    {
        public static void ShowSideMenu(bool isPresented)
        {
            App.Current.RootMasterDetailPage.IsPresented = isPresented;
        }
    }
}
