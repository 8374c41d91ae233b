/*
 * Settings page whose XAML bindings run against a view model taken from the app-wide locator; it
 * also records its first appearance in a flag.
 */
using Welnonor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Welnonor.Resources;

namespace Welnonor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class SettingsPage : ContentPage
    {
        private bool _hasInitialized = false;

        /// <summary>
        /// Yields null if the binding context is replaced by anything other than a
        /// SettingsViewModel.
        /// </summary>
        protected SettingsViewModel ViewModel => BindingContext as SettingsViewModel;

        public SettingsPage()
        {
            // Set before InitializeComponent so the bindings declared in XAML resolve against this
            // view model as soon as they are created.
            BindingContext = App.VmLocator.VmSettings;
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // True only from the first appearance on, so later appearances skip this block.
            if (!_hasInitialized)
            {
                _hasInitialized = true;
            }
        }

    }
}
