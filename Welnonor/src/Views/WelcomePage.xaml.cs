/*
 * Welcome page bound to the shared authentication view model, shown without a navigation bar, that
 * marks itself initialized the first time it appears.
 */
using CommonServiceLocator;
using Welnonor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnonor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WelcomePage : ContentPage
    {
        private bool _hasInitialized;

        /// <summary>
        /// Null if the binding context is not an AuthenticationViewModel.
        /// </summary>
        protected AuthenticationViewModel ViewModel => BindingContext as AuthenticationViewModel;

        public WelcomePage()
        {
            BindingContext = App.VmLocator.VmAuthentication;

            // do not show navigation bar
            NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // OnAppearing runs every time the page is shown, so later showings return here.
            if (_hasInitialized)
            {
                return;
            }

            _hasInitialized = true;
        }
    }
}
