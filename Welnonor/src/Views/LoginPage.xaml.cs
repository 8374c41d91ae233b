/*
 * Login page that binds to the view model from App.VmLocator, hides the navigation bar and clears
 * the credential fields before the XAML loads.
 */
using Welnonor.Controls;
using Welnonor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnonor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
		bool _hasInitialized = false;

        /// <summary>
        /// Yields null if BindingContext is not an AuthenticationViewModel.
        /// </summary>
        protected AuthenticationViewModel ViewModel => BindingContext as AuthenticationViewModel;

        public LoginPage()
		{
			BindingContext = App.VmLocator.VmAuthentication;
			NavigationPage.SetHasNavigationBar(this, false);

			// Cleared before InitializeComponent, so the bound fields load empty.
			ViewModel.EmailOrPhoneNumber = string.Empty;
			ViewModel.Password = string.Empty;

            InitializeComponent();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// Only records the first appearance; no other work runs here.
			if (!_hasInitialized)
			{
				_hasInitialized = true;
			}
		}
	}
}
