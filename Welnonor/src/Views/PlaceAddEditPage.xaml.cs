/*
 * Add/edit page for a place: it gives the view model from App.VmLocator the place and the map,
 * then has it locate the asset on first appearance.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Welnonor.ViewModels;
using Welnonor.Models;
using Welnonor.Core.Extensions;
using Welnonor.Extensions;
using Welnonor.Controls;

namespace Welnonor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlaceAddEditPage : ContentPage
    {

        private bool _hasInitialized;
        protected PlaceViewModel ViewModel
        {
            get { return BindingContext as PlaceViewModel; }
        }

        public PlaceAddEditPage (AssetModel place)
		{
            BindingContext = App.VmLocator.VmPlace;

            ViewModel.Place = place;

            InitializeComponent ();

            // An Id of zero or below means a new place, so the page is titled as an add.
            Title = ViewModel.Place.Id <= 0 ? "AssetAdd".Translate() : "AssetEdit".Translate();

            // This must come after InitializeComponent, which creates MapView.
            ViewModel.MapView = MapView;
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            // OnAppearing repeats each time the page returns to view, so the flag limits locating
            // to once.
            if(!_hasInitialized)
            {
                ViewModel.LocalizeAssetOnMap();
                _hasInitialized = true;
            }
        }

    }
}
