/*
 * Binds to the shared map view model and gives it the entity name and map control. Every map
 * property change triggers a current-address lookup. The first appearance alone centers on the
 * current location and then loads data.
 */
using System;
using Xamarin.Forms;
using Welnonor.ViewModels;
using Welnonor.Controls;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Maps;

namespace Welnonor.Views
{
  [XamlCompilation( XamlCompilationOptions.Compile )]
	public partial class MapPage : ContentPage
	{
    /// <summary>
    /// Makes OnAppearing set up only once, not each time the page reappears.
    /// </summary>
    bool _hasInitialized = false;

    protected MapViewModel ViewModel
    {
      get { return BindingContext as MapViewModel; }
    }

    public MapPage( string entityType )
    {
      BindingContext = App.VmLocator.VmMap;

      NavigationPage.SetHasNavigationBar( this, Device.RuntimePlatform != Device.Android );

      // Creates mapView, so it must run before mapView is handed to the view model.
      InitializeComponent();

      ViewModel.EntityName = entityType;
      ViewModel.MapView = mapView;

      // Fires for every property change, not only map moves.
      mapView.PropertyChanged += async ( sender, e ) =>
      {
        await ViewModel.FindingCurrentAddressAsync();
      };
    }

    protected override async void OnAppearing()
    {
      base.OnAppearing();

      if (!_hasInitialized)
      {
        _hasInitialized = true;

        marker.TranslationY = -24;

        ViewModel.CenterCurrentLocation();
        await ViewModel.LoadDataAsync();
      }
    }
	}
}
