/*
 * Tabbed home page bound to the shared home view model; the first time it appears it loads the
 * current account and then the current location behind a loading overlay, and never again after
 * that.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Welnonor.Core.Extensions;
using Welnonor.Helpers;
using Welnonor.Views;
using Welnonor.ViewModels;

namespace Welnonor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : TabbedPage
    {
        public const int TAB_INDEX_PLACE = 0;
        public const int TAB_INDEX_PEOPLE = 1;
        public const int TAB_INDEX_NOTIFICATION = 2;
        public const int TAB_INDEX_PROFILE = 3;

        bool _hasInitialized;

        protected HomeViewModel ViewModel
        {
            // Yields null if the binding context is not a HomeViewModel.
            get { return BindingContext as HomeViewModel; }
        }

        public HomePage()
        {
            this.BindingContext = App.VmLocator.VmHome;
            InitializeComponent();
        }

        protected async override void OnAppearing()
        {

            base.OnAppearing();

            if (!_hasInitialized)
            {
                // Set before the awaits, so a second appearance during loading does not start
                // another load.
                _hasInitialized = true;
                // The overlay is disposed only after both awaited calls finish.
                using (new HUD("Loading".Translate()))
                {
                    await this.ViewModel.RetrieveCurrentAccountAsync();
                    await this.ViewModel.FindCurrentLocationAsync();
                }
            }
        }
    }
}
