/*
 * View model for a map screen. It fills CustomPins with people or places found around the app-wide
 * current location, and it reverse-geocodes the centre of the visible map into a candidate
 * address. UseSelectedLocationCommand then makes that address the app's current location. MapView
 * must be assigned before the geocoding or centring methods run. App.Current.CurrentLocation must
 * be non-null before LoadDataAsync.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;

using Xamarin.Forms;
using Xamarin.Forms.Maps;

using Welnonor.Core.Models.Common;
using Welnonor.ViewModels.Base;

using Welnonor.Services;
using Welnonor.Helpers;
using Welnonor.Controls;
using Welnonor.Configuration;
using Welnonor.Core.Extensions;
using Welnonor.Models;
using Welnonor.Views;

using Welnonor.Core.Services;

namespace Welnonor.ViewModels
{
	public class MapViewModel : BaseViewModel
	{
		#region VARIABLES

		private string _textOfButtonUseLocation;
		private List<CustomPin> _customPins;

		#endregion

		#region PROPERTIES

		public ExtendedMapView MapView { get; set; }

		public AddressModel SelectedLocalition { get; set; }

		public string EntityName { get; set; }

		/// <summary>
		/// Assigning a new list through Set lets bindings see the change. Adding items to the
		/// existing list goes through no setter.
		/// </summary>
		public List<CustomPin> CustomPins {
			get { return _customPins; }
			set {
				Set(ref _customPins, value);
			}
		}

		public string TextOfButtonUseLocation {
			get { return _textOfButtonUseLocation; }
			set {
				Set(ref _textOfButtonUseLocation, value);
			}
		}

		#endregion

		#region COMMANDS

		private RelayCommand _useSelectedLocationCommand;
		public RelayCommand UseSelectedLocationCommand {
			get {
				// The command is built on first access and then reused. Its can-execute check
				// always returns true.
				return _useSelectedLocationCommand ??
					(_useSelectedLocationCommand = new RelayCommand(() => {
						// The location is stored before the message is sent, so receivers that
						// read App.Current.CurrentLocation get the new address.
						App.Current.CurrentLocation = this.SelectedLocalition;

						this._navigationService.NavigateToRootAsync();

						MessagingService.Current.SendMessage(Welnonor.Configuration.AppMessagesKey.ChangedCurrentLocationAddress);
					}, () => { return true; }));
			}
		}

		#endregion


		#region METHODS

		public async Task FindingCurrentAddressAsync()
		{
			// If the map has no visible region yet, nothing happens and the button text and
			// SelectedLocalition stay as they were.
			if (this.MapView.VisibleRegion != null) {
				var position = this.MapView.VisibleRegion.Center;

				this.TextOfButtonUseLocation = "Finding".Translate ();

				// The geocoder is resolved through DependencyService, so the platform registration
				// decides how coordinates become an address.
				var address = await DependencyService.Get<Core.Interfaces.IReverseGeocodeService>().GetAddressForLocationAsync(position.Latitude, position.Longitude);

				// When no address is found, a fallback still keeps the map-centre coordinates, so
				// the selection remains usable.
				if (address == null) {
					address = new AddressModel ();
					address.City = "Unknow".Translate ();
					address.Latitude = position.Latitude;
					address.Longitude = position.Longitude;
					address.Altitude = 0;
				} 

				// Produces the translated "Use" text followed by the city, or by the translated
				// unknown-city text for the fallback.
				this.TextOfButtonUseLocation = string.Format("{0} {1}", "Use".Translate (), address.City);

				this.SelectedLocalition = address;
			}
		}

		public void CenterCurrentLocation()
		{
			AddressModel address = Welnonor.App.Current.CurrentLocation;

			if (address != null) {
				// The span uses AppSettings.SearchRadius in metres, the same radius the loaders
				// use for their searches.
				var centerRegion = Xamarin.Forms.Maps.MapSpan.FromCenterAndRadius (
					new Position(address.Latitude, address.Longitude),
					Distance.FromMeters (AppSettings.SearchRadius)
				);

				this.MapView.MoveToRegion (centerRegion);
			}
		}

		/// <summary>
		/// Loads the people as an asynchronous operation.
		/// </summary>
		/// <returns>The people async.</returns>
		private async Task<List<CustomPin>> LoadPeopleAsync()
		{
			List<CustomPin> listOfCustomPins = new List<CustomPin> ();

			Services.AccountServices accountServices = new Services.AccountServices (Welnonor.App.ServerConfiguration, Welnonor.App.Current.AccessToken);

			// The search is centred on App.Current.CurrentLocation, not on SelectedLocalition.
			var accounts = await accountServices.FindAccountsAsync (
				(decimal)App.Current.CurrentLocation.Latitude,
				(decimal)App.Current.CurrentLocation.Longitude,
				(decimal)AppSettings.SearchRadius, string.Empty);

			// Each account is pinned at its last known location and carries its own marker,
			// thumbnail and online status.
			foreach (Models.AccountProfileModel account in accounts) {
				listOfCustomPins.Add (new CustomPin {
					Entity = account,
					EntityGuid = account.AccountGuid,
					ShowInfoWindow = true,
					Marker = account.MarkerImageUrl,
					ThumbImageUri = account.ProfileImageUrl,
					IsOnline = account.IsOnline,
					LastViewOnline = account.FormattedLastOnline,
					Pin = new Pin {
						Address = account.LastLocation.FormattedLastLocation (),
						Label = account.FullName(),
						Type = PinType.Generic,
						Position = new Position(account.LastLocation.Latitude, account.LastLocation.Longitude),
					}
				});
			}

			return listOfCustomPins;
		}

		/// <summary>
		/// Loads the places as an asynchronous operation.
		/// </summary>
		/// <returns>The places async.</returns>
		private async Task<List<CustomPin>> LoadPlacesAsync()
		{
			List<CustomPin> listOfCustomPins = new List<CustomPin> ();

			Services.CatalogServices servicesCatalogs = new Services.CatalogServices (Welnonor.App.ServerConfiguration, Welnonor.App.Current.AccessToken);

			var assets = await servicesCatalogs.FindAssetsAsync(
				(decimal)App.Current.CurrentLocation.Latitude,
				(decimal)App.Current.CurrentLocation.Longitude,
				(decimal)AppSettings.SearchRadius, string.Empty);

			foreach (Models.AssetModel asset in assets) {
				// Asset pins share one bundled marker image and have no thumbnail or online state.
				listOfCustomPins.Add (new CustomPin {
					Entity = asset,
					EntityGuid = asset.AssetGuid,
					ShowInfoWindow = true,
					Marker = "marker_default_48dp.png",
					ThumbImageUri = string.Empty,
					IsOnline = false,
					LastViewOnline = string.Empty,
					Pin = new Pin {
						Address = asset.FormattedLastLocation,
						Label = asset.Name,
						Type = PinType.Generic,
						Position = new Position(asset.Address.Latitude, asset.Address.Longitude),
					}
				});
			}

			return listOfCustomPins;
		}

		public async Task LoadDataAsync()
		{
			// Cleared first, so old pins disappear during loading. If EntityName matches neither
			// page name, the list stays empty.
			this.CustomPins = new List<CustomPin> ();

			// The HUD is disposed when the using block ends, including when a load throws.
			using (new HUD("Loading".Translate())) {

				// EntityName is compared with page type names, for example "PeoplePage" selects
				// the account search.
				if (this.EntityName == typeof (PeoplePage).Name) {
					this.CustomPins = await LoadPeopleAsync ();
				} else if (this.EntityName == typeof(PlaceListPage).Name) {
					this.CustomPins = await LoadPlacesAsync ();
				}

			}
		}

		#endregion


		public MapViewModel (ICustomNavigationService navigationService) : base (navigationService)
		{
		}
	}
}
