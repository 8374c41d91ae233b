/*
 * Drives a home screen. It shows the app-wide current location, opens the map page, loads the
 * signed-in account's profile and turns the device position into an address. The profile and the
 * location are both stored on App.Current and announced through MessagingService, so other pages
 * share them. The view model also listens for location changes made elsewhere and refreshes its
 * bound property, and a failed profile fetch logs the user out.
 */
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using Welnonor.Services;
using Welnonor.ViewModels.Base;
using Plugin.Geolocator.Abstractions;
using Welnonor.Core.Interfaces;
using Welnonor.Core.Extensions;
using Welnonor.Core.Models.Common;
using Xamarin.Forms;
using Welnonor.Configuration;
using Welnonor.Views;
using Welnonor.Core.Services;
using System;
using Welnonor.Models;

namespace Welnonor.ViewModels
{
	public class HomeViewModel : BaseViewModel
	{
		#region Fields
		private RelayCommand _showMapCommand;
		#endregion

		#region Properties
		public AddressModel CurrentLocation
		{
			// Reads App.Current instead of a field, so it shows whatever location was set last;
			// PropertyChanged has to be raised by hand when that changes.
			get { return App.Current.CurrentLocation; }
		}
		#endregion

		#region Commands
		public RelayCommand ShowMapCommand
		{
			get
			{
				return _showMapCommand ?? (_showMapCommand = new RelayCommand(() =>
				{
					// When the current page is a HomePage, the type name of its inner current page
					// is passed to the map; otherwise an empty string is passed. E.g. an inner
					// page of type FooPage passes "FooPage".
					var activePage = _navigationService.CurrentPage();
					var activeTab = string.Empty;
                    if (activePage is HomePage)
                    {
                        activeTab = ((HomePage)activePage).CurrentPage?.GetType().Name ?? string.Empty;
                    }
                    _navigationService.NavigateTo("MapPage", activeTab);
				},
				() => true));
			}
		}
		#endregion

		#region Methods
		public async Task RetrieveCurrentAccountAsync()
		{
			var accountServices = new AccountServices(App.ServerConfiguration, App.Current.AccessToken);
			var accountProfile = await accountServices.GetAccountProfileAsync(AppSettings.AccountGuid);
			// A null profile triggers LogoutAsync(true) instead of an update.
			if (accountProfile != null)
			{
				App.Current.CurrentAccount = accountProfile;

				// Notify UI that account profile has been changed
				MessagingService.Current.SendMessage(AppMessagesKey.ChangedCurrentAccountProfile);

				// Positive LastRewardPoints shows a toast formatted with the points and stores
				// LastLoginDateUtc; zero or less leaves the stored date unchanged.
				if (accountProfile.LastRewardPoints > 0)
				{
					"RewardPointsDaily".Translate().Fmt(accountProfile.LastRewardPoints).ToToast(Core.Interfaces.ToastNotificationType.Info);
					AppSettings.LastLoginDateUtc = accountProfile.LastLoginDateUtc;
				}
			}
			else
			{
				// Something bad happened, surely user token has been changed or deleted
				// Logout and show auth page
				await LogoutAsync(true);
			}
		}

		public async Task FindCurrentLocationAsync()
		{
            // Returns before touching the location, App.Current or any message when geolocation is
            // unavailable or disabled.
            if (!App.GeoLocator.IsGeolocationAvailable || !App.GeoLocator.IsGeolocationEnabled)
            {
                "GeolalizationIsNotAvailable".Translate().ToToast(Core.Interfaces.ToastNotificationType.Info);
                return;
            }

            // Create a default address
            var currentAddress = new AddressModel()
            {
                City = AppSettings.LastLocationCityName,
                Latitude = AppSettings.LastLatitude,
                Longitude = AppSettings.LastLongitude,
                Altitude = AppSettings.LastAltitude
                
            };

            // If no position comes back, the address built above from the last saved settings is
            // published unchanged.
            var currentPosition = await App.GeoLocator.GetPositionAsync(timeoutMilliseconds: AppConfiguration.GeolocationTimeout);
            if (currentPosition != null)
            {
                var addressResult = await DependencyService.Get<IReverseGeocodeService>().GetAddressForLocationAsync(currentPosition.Latitude, currentPosition.Longitude);
                // When reverse geocoding yields nothing, the coordinates are kept with the
                // translated "Unknow" city text.
                if (addressResult == null)
                {
                    addressResult = new AddressModel()
                    {
                        City="Unknow".Translate(),
                        Latitude =currentPosition.Latitude,
                        Longitude =currentPosition.Longitude,
                        Altitude =currentPosition.Altitude
                    };
                }
                currentAddress = addressResult;

                // Update last settings using current address
                AppSettings.LastLocationCityName = currentAddress.City;
                // Coordinates are saved from the raw position, not from the geocoded address, so
                // the next fallback starts from the device fix.
                AppSettings.LastLatitude = currentPosition.Latitude;
                AppSettings.LastLongitude = currentPosition.Longitude;
                AppSettings.LastAltitude = currentPosition.Altitude;
            }

			// Update public property (used by view) 
			App.Current.CurrentLocation = currentAddress;
			// Setting the location on App.Current does not notify bindings by itself, because
			// CurrentLocation only reads it.
			RaisePropertyChanged(() => CurrentLocation);

			// Notify UI that address has been changed
			MessagingService.Current.SendMessage(AppMessagesKey.ChangedCurrentLocationAddress);
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Subscribes at construction, so location changes from any sender, including this
		/// instance's own FindCurrentLocationAsync, raise PropertyChanged for CurrentLocation.
		/// </summary>
		public HomeViewModel(ICustomNavigationService navigationService)
			: base(navigationService)
		{
			// The map page sets the location too, and the title shows its city.
			MessagingService.Current.Subscribe(AppMessagesKey.ChangedCurrentLocationAddress, (service) => RaisePropertyChanged(() => CurrentLocation));
		}
		#endregion
	}
}
