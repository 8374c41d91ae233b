/*
 * Shows a profile editor bound to the shared profile view model from App.VmLocator, giving it the
 * passed account and loading its data on first appearance.
 */
using Welnonor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnonor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileEditPage : ContentPage
    {
        bool _hasInitialized;

        ProfileViewModel ViewModel => BindingContext as ProfileViewModel;

        public ProfileEditPage(Models.AccountProfileModel account)
        {
            BindingContext = App.VmLocator.VmProfile;
            // BindingContext must be set first, since ViewModel reads it back as a
            // ProfileViewModel.
            ViewModel.Account = account;
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (!_hasInitialized)
            {
                // Set before the await, so an appearance during loading doesn't start a second
                // load.
                _hasInitialized = true;
                await ViewModel.LoadDataAsync();
            }
        }
    }
}
