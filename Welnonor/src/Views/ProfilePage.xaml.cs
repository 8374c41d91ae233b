/*
 * Displays one account's profile through a shared view model: the constructor assigns the account
 * and clears earlier data, the first appearance loads data once, and cells drop their context
 * actions unless the profile is the current account's.
 */
using System;
using Welnonor.Helpers;
using Welnonor.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Welnonor.ViewModels;

namespace Welnonor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
        private bool _hasInitialized;
		protected ProfileViewModel ViewModel => BindingContext as ProfileViewModel;

        public ProfilePage(AccountProfileModel account)
		{
			NavigationPage.SetHasNavigationBar(this, false);	
			// This must come before the ViewModel calls below, because ViewModel casts
			// BindingContext and is null until it is set.
			BindingContext = App.VmLocator.VmProfile;

			ViewModel.Account = account;
			ViewModel.ClearData();
			InitializeComponent();

			// The pictures, following and followers templates come from the loaders in ProfilePage.TemplateLoaders.xaml.cs.
			listPictures.ItemTemplate = new DataTemplate(() => new ThumbImageTemplateLoader().LoadDataTemplate());
			listFollowings.ItemTemplate = new DataTemplate(() => new FollowingTemplateLoader { root = this }.LoadDataTemplate());
			listFollowers.ItemTemplate = new DataTemplate(() => new AccountTemplateLoader { root = this }.LoadDataTemplate());
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The flag stops a reload each time the page reappears, such as after going back from
            // a pushed page.
            if (_hasInitialized)
                return;
            _hasInitialized = true;

            await ViewModel.LoadDataAsync();
        }
        
        private void ViewCell_OnBindingContextChanged(object sender, EventArgs e)
        {
            if (ViewModel.IsCurrentAccount)
                return;

            var viewCell = (ViewCell)sender;
            // Cells on other accounts' profiles get no context actions.
            viewCell.ContextActions.Clear();
        }
    }
}
