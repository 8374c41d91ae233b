/*
 * Shows the people at a place, driven by the shared PlaceViewModel from App.VmLocator. The
 * constructor sets the place and view type, clears old results and sets the title. People load on
 * first appearance and again when the search box is cleared.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Welnonor.ViewModels;
using Welnonor.Models;
using Welnonor.Core.Extensions;

namespace Welnonor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlacePeoplePage : ContentPage
    {
        private bool _hasInitialized;

        public PlacePeoplePage(AssetModel place, string viewType)
        {
            BindingContext = App.VmLocator.VmPlace;

            InitializeComponent();

            ViewModel.Place = place;
            ViewModel.ViewType = viewType;
            // The view model is shared, so this clears another place's people until the reload.
            ViewModel.People?.Clear();

            // Any viewType other than "board" gets the WhoIsHere title.
            Title = viewType == "board" ? "Board".Translate() : "WhoIsHere".Translate();

            search.TextChanged += async (sender, e) =>
            {
                // Only emptied text reloads, which restores the full list.
                if (e.NewTextValue.IsEmpty())
                {
                    await ViewModel.LoadPeopleOnPlaceAsync();
                }
            };
        }

        protected PlaceViewModel ViewModel
        {
            get { return BindingContext as PlaceViewModel; }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Later appearances, such as returning from another page, skip the reload.
            if (!_hasInitialized)
            {
                _hasInitialized = true;

                await ViewModel.LoadPeopleOnPlaceAsync();
            }
        }
    }
}
