/*
 * Shows ratings for one place: the constructor binds the app's shared place view model and gives
 * it the place, and the first appearance loads feature ratings under a loading HUD.
 */
using System;
using Welnonor.Core.Extensions;
using Welnonor.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Welnonor.ViewModels;
using Welnonor.Helpers;
using FFImageLoading;

namespace Welnonor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlaceRatingPage : ContentPage
    {
        
        /// <summary>
        /// Set on first appearance, so feature ratings load only once even if the page reappears.
        /// </summary>
        private bool _hasInitialized;

        protected PlaceViewModel ViewModel
        {
            get { return this.BindingContext as PlaceViewModel; }

        }
        
        public PlaceRatingPage(AssetModel place)
        {
            this.BindingContext = App.VmLocator.VmPlace;
            // Assigned before InitializeComponent, so XAML bindings start with this place.
            ViewModel.Place = place;
            InitializeComponent();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (!_hasInitialized)
            {
                _hasInitialized = true;
                // The HUD is disposed when the awaited load completes or throws.
                using (new HUD("Loading".Translate()))
                {
                    await ViewModel.LoadFeaturesRatingAsync();
                }
            }
        }
    }
}
