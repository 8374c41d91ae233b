/*
 * Supplies the side menu with the signed-in account, the current location, a fixed list of entries
 * and a command that opens the map to choose a location. CurrentAccount and CurrentLocation have
 * no state of their own and read App.Current on every access. The view learns that they changed
 * only through messaging subscriptions, made in the constructor, that raise PropertyChanged for
 * them.
 */
namespace Welnonor.ViewModels
{
    #region Using 

    using GalaSoft.MvvmLight; 
	using System.Collections.Generic; 
	using System; 
	using Welnonor.ViewModels.Base;
	using Welnonor.Services;
	using Welnonor.Core.Extensions;
	using Welnonor.Views;
	using Welnonor.Models;
	using GalaSoft.MvvmLight.Views;
	using Xamarin.Forms;
	using Welnonor.Core.Services;
	using Welnonor.Configuration;
	using Welnonor.Core.Models.Common;
	using GalaSoft.MvvmLight.Command;
	using Welnonor.Helpers;
    
    #endregion

    public class SideMenuViewModel : BaseViewModel
    {
        #region Fields

        #endregion

        #region Properties
                
        /// <summary>
        /// Read-through property with no setter. The binding refreshes only when
        /// ChangedCurrentLocationAddress raises PropertyChanged.
        /// </summary>
        public AddressModel CurrentLocation
        {
            get
            {
                return App.Current.CurrentLocation;
            }
        }

        public AccountProfileModel CurrentAccount
        { 
            get
            {
                return App.Current.CurrentAccount;
            }
        }

		/// <summary>
		/// Set raises PropertyChanged only when the whole list is replaced. Adding or removing
		/// items in the existing List does not notify the view.
		/// </summary>
		private List<SideMenuItem> _menuItems;
        public List<SideMenuItem> MenuItems
        {
            get
            {
                return _menuItems;
            }
            set
            {
                Set(ref _menuItems, value);
            }
        }

        #endregion

        #region Commands

        private RelayCommand _selectLocationCommand;
        public RelayCommand SelectLocationCommand
        {
            get
            {
                // Closes the menu and opens the map to pick a location, as the home page's map
                // toolbar item does.
                return _selectLocationCommand ?? (_selectLocationCommand = new RelayCommand(() =>
                {
                    CommonHelpers.ShowSideMenu(false);
                    // The menu is closed before navigating. An empty string is passed as the map
                    // page's parameter.
                    _navigationService.NavigateTo("MapPage", string.Empty);
                }));
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The menu is built before the subscriptions are made, so MenuItems is already set when
        /// the first message can arrive.
        /// </summary>
        public SideMenuViewModel(ICustomNavigationService navigationService)
            : base(navigationService)
        {
            BuildMenuItems();
            SubscribeToMessages();
        }

        #endregion

        #region Methods

        private void BuildMenuItems()
        {
            var menu = new List<SideMenuItem>();

			// Text values are translation keys resolved once, here. A language change does not
			// update the existing items.
			menu.Add(new SideMenuItem() { Name = "HomePage", Text = "Home".Translate(), IconName = "ic_home_black_24dp.png", TargetPageType = typeof(HomePage) });
            menu.Add(new SideMenuItem() { Name = "PeoplePage", Text = "People".Translate(), IconName = "ic_people_black_24dp.png", TargetPageType = typeof(PeoplePage) });
			menu.Add(new SideMenuItem() { Name = "NotificationPage", Text = "Notifications".Translate(), IconName = "ic_notifications_black_24dp.png", TargetPageType = typeof(NotificationPage) });
			menu.Add(new SideMenuItem() { Name = "ProfilePage", Text = "MyProfile".Translate(), IconName = "ic_account_circle_black_24dp.png", TargetPageType = typeof(ProfilePage) });
			menu.Add(new SideMenuItem() { Name = "SettingsPage", Text = "Settings".Translate(), IconName = "ic_settings_black_24dp.png", TargetPageType = typeof(SettingsPage) });
			menu.Add(new SideMenuItem() { Name = "AboutPage", Text = "About".Translate(), IconName = "ic_info_black_24dp.png", TargetPageType = typeof(AboutPage) });
			// Of the seven entries, only Logout has a null TargetPageType. Code that handles a
			// selected item cannot open a page for it by type.
			menu.Add(new SideMenuItem() { Name = "Logout", Text = "Logout".Translate(), IconName = "ic_exit_to_app_black_24dp.png", TargetPageType = null });

			MenuItems = menu;
        }

		private void SubscribeToMessages()
		{
			// The handler ignores the service argument and only raises PropertyChanged. The
			// binding then re-reads App.Current.CurrentAccount.
			MessagingService.Current.Subscribe(AppMessagesKey.ChangedCurrentAccountProfile, (service) =>
			{
				RaisePropertyChanged(() => CurrentAccount);
			});

			MessagingService.Current.Subscribe(AppMessagesKey.ChangedCurrentLocationAddress, (service) =>
			{
				RaisePropertyChanged(() => CurrentLocation);
			});
		}

        #endregion
    }
}
