/*
 * Shows the shared people view model, loading its accounts once on first appearance and again
 * whenever the search box is emptied.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Welnonor.ViewModels;
using Welnonor.Core.Extensions;

namespace Welnonor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PeoplePage : ContentPage
    {
        /// <summary>
        /// OnAppearing runs on every return to the page, so this flag limits the initial load to
        /// the first one.
        /// </summary>
        bool _hasInitialized = false;

        public PeoplePage ()
        {
            BindingContext = App.VmLocator.VmPeople;

            InitializeComponent();

            search.TextChanged += async (sender, e) =>
            {
                // Only an emptied box reloads accounts, restoring the full list after a search.
                if (e.NewTextValue.IsEmpty())
                {
                    await ViewModel.LoadAccountsAsync();
                }
            };
        }

        protected PeopleViewModel ViewModel => BindingContext as PeopleViewModel;

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (!_hasInitialized)
            {
                // Set before the await so reappearing during the load starts no second one.
                _hasInitialized = true;
                ViewModel.IsViewLoaded = true;
                await ViewModel.LoadAccountsAsync();
            }
        }
    }
}
