/*
 * Shows a list of places, using the shared place view model from the app's locator as its binding
 * context. Clearing the search text reloads the places. On Android, two floating buttons forward
 * to the view model's map and create methods. A filter slide menu opens and closes through show
 * and hide actions that the menu container assigns.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Welnonor.ViewModels;
using Welnonor.Models;
using Welnonor.Resources;
using SlideOverKit;
using Welnonor.Core.Extensions;

namespace Welnonor.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PlaceListPage : ContentPage, IMenuContainerPage
    {
		                             bool _hasInitialized;

		protected PlaceViewModel ViewModel => BindingContext as PlaceViewModel;
        

        public Action ShowMenuAction { get; set; }
        public Action HideMenuAction { get; set; }
        public SlideMenuView SlideMenu { get; set; }

		public PlaceListPage()
		{
		    BindingContext = App.VmLocator.VmPlace;

		    this.SlideMenu = new FilterPage();

            InitializeComponent();
			
			search.TextChanged += async (sender, e) =>
			{
				// Only emptied search text triggers a reload, which brings back the full list;
				// non-empty text changes do nothing here.
				if (e.NewTextValue.IsEmpty()) await ViewModel.LoadPlacesAsync();
			};

            if (Device.RuntimePlatform == Device.Android)
			{
			    fabViewAssetOnMap.Clicked += (o, args) =>
			    {
			        ViewModel.ViewPlaceOnMap();
			    };

			    fabCreateAsset.Clicked += (o, args) =>
			    {
			        ViewModel.CreateNewPlace();
			    };
			}            
        }

		protected override void OnAppearing()
		{
			base.OnAppearing();
            
			if (!_hasInitialized) _hasInitialized = true;
		}

	    private void OnFilterChanged(object sender, EventArgs e)
	    {
            Filter();
	    }

	    private void Filter()
	    {
		    // Works as a toggle: an open menu is hidden, and a closed one is shown; the actions
		    // are null until assigned, so each call is skipped until then.
		    if (this.SlideMenu.IsShown)
            {
                this.HideMenuAction?.Invoke();
                return;
            }
            
            this.ShowMenuAction?.Invoke();
	    }
	}
}
