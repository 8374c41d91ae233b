/*
 * Side menu page whose list taps are routed by each item's name. A tap first hides the menu and
 * clears the list selection, then resolves the navigation service from the container. Home, people
 * and notification items go back to the root page when it isn't already the home page, and then
 * switch that tabbed page to a fixed tab. Profile, logout and any other name go to other pages or
 * to a logout prompt.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GalaSoft.MvvmLight.Ioc;

using Welnonor.Core.Constants;
using Welnonor.Core.Services;
using Welnonor.Core.Extensions;
using Welnonor.Helpers;
using Welnonor.Models;
using Welnonor.Services;
using Welnonor.Services.Messages;
using Welnonor.ViewModels;

namespace Welnonor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SideMenuPage : ContentPage
    {
        bool _hasInitialized = false;

        /// <summary>
        /// The "as" cast yields null if the binding context is not a SideMenuViewModel.
        /// </summary>
        protected SideMenuViewModel ViewModel => BindingContext as SideMenuViewModel;

        public SideMenuPage()
        {
            // The binding context is assigned before InitializeComponent, so the bindings created
            // from XAML resolve against the side menu view model as soon as they are built.
            BindingContext = App.VmLocator.VmSideMenu;
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!_hasInitialized)
            {
                _hasInitialized = true;
            }
        }


        private void MenuListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as SideMenuItem;
            if (item == null)
                return;

            CommonHelpers.ShowSideMenu(false);
            // Clearing the selection keeps the tapped row from staying highlighted.
            menuListView.SelectedItem = null;

            var navigationService = SimpleIoc.Default.GetInstance<ICustomNavigationService>();
            var currentPage = navigationService.CurrentPage();

            // Names compare without regard to case, so "homepage" selects this branch too.
            if (item.Name.Equals("HomePage", StringComparison.OrdinalIgnoreCase))
            {
                if (!(currentPage is HomePage))
                {
                    navigationService.NavigateToRootAsync();
                    currentPage = navigationService.CurrentPage();
                }

                // The current page is cast to TabbedPage and its visible child is set by index.
                var homePage = (TabbedPage) currentPage;
                homePage.CurrentPage = homePage.Children[HomePage.TAB_INDEX_PLACE];
                return;
            }

            if (item.Name.Equals("PeoplePage", StringComparison.OrdinalIgnoreCase))
            {
                if (!(currentPage is HomePage))
                {
                    navigationService.NavigateToRootAsync();
                    currentPage = navigationService.CurrentPage();
                }

                var homePage = (TabbedPage) currentPage;
                homePage.CurrentPage = homePage.Children[HomePage.TAB_INDEX_PEOPLE];
                return;
            }

            if (item.Name.Equals("NotificationPage", StringComparison.OrdinalIgnoreCase))
            {
                // With no signed-in account this tap only closes the menu and does nothing else.
                if(App.Current.CurrentAccount == null)
                    return;

                if (!(currentPage is HomePage))
                {
                    navigationService.NavigateToRootAsync();
                    currentPage = navigationService.CurrentPage();
                }

                var homePage = (TabbedPage)currentPage;
                homePage.CurrentPage = homePage.Children[HomePage.TAB_INDEX_NOTIFICATION];
                return;
            }

            if (item.Name.Equals("ProfilePage", StringComparison.OrdinalIgnoreCase))
            {
                // The current account is passed as the navigation parameter, even when it is null.
                navigationService.NavigateTo(nameof(ProfilePage), App.Current.CurrentAccount);
                return;
            }

            if (item.Name.Equals("Logout", StringComparison.OrdinalIgnoreCase))
            {
                Logout();
                return;
            }

            // Any name not matched above is used directly as the page key for navigation.
            navigationService.NavigateTo(item.Name);
        }

        private void Logout()
        {
            // Logout waits for a confirmation question sent through the messaging service with
            // translated texts. The OnCompleted callback receives the user's answer.
            MessagingService.Current.SendMessage(DefaultMessagesKey.DisplayQuestion, new MessagingServiceQuestion
            {
                Positive = "Yes".Translate(),
                Negative = "No".Translate(),
                Question = "ConfirmLogout".Translate(),
                Title = "Logout".Translate(),
                OnCompleted = async response =>
                {
                    // A negative answer ends here and keeps the session.
                    if (!response) return;
                    await ViewModel.LogoutAsync(true);
                }
            });
        }
    }
}
