// Stands in for the app's Android head project: the platform implementations of the Core interfaces
// that the app resolves through DependencyService (app and device identity, account store, HUD,
// toasts, the platform geocoder), and the start of the app itself.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using Welnonor.Core.Auth;
using Welnonor.Core.Interfaces;
using Welnonor.Core.Models.Common;
using Welnonor.ViewModels;
using Xamarin.Auth;
using Xamarin.Forms;

namespace Welnonor.Host
{
    static class Head
    {
        public static void RegisterServices()
        {
            DependencyService.Register<IAppInformation, AppInformation>();
            DependencyService.Register<IDeviceInformation, DeviceInformation>();
            DependencyService.Register<IAuthAccountStore, AuthAccountStore>();
            DependencyService.Register<IHudMessage, HudMessage>();
            DependencyService.Register<IToastNotifier, ToastNotifier>();
            DependencyService.Register<IReverseGeocodeService, ReverseGeocodeService>();
        }

        /// <summary>
        /// Before a second start in one process: a restarted app process would hold none of the
        /// earlier app's message subscriptions, container registrations or view models, so Forms'
        /// subscriptions and MvvmLight's container are emptied and the view models registered
        /// afresh (they take the new app's navigation service).
        /// </summary>
        public static void ForgetEarlierApp()
        {
            var clear = typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
            clear.Invoke(clear.IsStatic ? null : MessagingCenter.Instance, null);
            SimpleIoc.Default.Reset();
            new ViewModelLocator();
        }

        public static Application CreateApp() => new App();
    }

    sealed class AppInformation : IAppInformation
    {
        public string AppName => "Welnonor";

        public string AppVersionName => "1.0";

        public string AppVersionCode => "1";

        public string PackageName => "org.welnonor.app";
    }

    sealed class DeviceInformation : IDeviceInformation
    {
        // One id for this machine, as an Android id is one for the device.
        public string DeviceId => "host-" + Environment.MachineName.ToLowerInvariant();

        public string DeviceFullName() => "Welnonor Host (Android " + Environment.OSVersion.Version.Major + ")";
    }

    /// <summary>The phone's account store, kept in memory for the life of the process.</summary>
    sealed class AuthAccountStore : IAuthAccountStore
    {
        static readonly Dictionary<(string, string), Account> _accounts = new Dictionary<(string, string), Account>();

        public Account GetAccount(string accountGuid, string serviceId)
        {
            lock (_accounts)
                return _accounts.TryGetValue((accountGuid, serviceId), out var account) ? account : null;
        }

        public void SaveAccount(Account account, string serviceId)
        {
            lock (_accounts)
                _accounts[(account.Username, serviceId)] = account;
        }

        public string GetAccountPassword(string accountGuid, string serviceId) => GetAccountProperty(accountGuid, "password", serviceId);

        public string GetAccountProperty(string accountGuid, string propertyName, string serviceId)
        {
            var account = GetAccount(accountGuid, serviceId);
            return account != null && account.Properties.TryGetValue(propertyName, out var value) ? value : null;
        }

        public void DeleteAccount(string accountGuid, string serviceId)
        {
            lock (_accounts)
                _accounts.Remove((accountGuid, serviceId));
        }

        public void ListAllAccounts(string serviceId)
        {
            lock (_accounts)
                foreach (var key in _accounts.Keys.Where(k => k.Item2 == serviceId))
                    Debug.WriteLine("account " + key.Item1);
        }
    }

    /// <summary>The progress overlay: shown on the screen until dismissed; results show once.</summary>
    sealed class HudMessage : IHudMessage
    {
        public void DisplayProgress(string message) => Phone.SetHud(message);

        public void DisplaySuccess(string message)
        {
            Phone.SetHud(null);
            Phone.Notify("HUD (success): " + message);
        }

        public void DisplayError(string message)
        {
            Phone.SetHud(null);
            Phone.Notify("HUD (error): " + message);
        }

        public void Dismiss() => Phone.SetHud(null);
    }

    sealed class ToastNotifier : IToastNotifier
    {
        public Task<bool> Notify(ToastNotificationType type, string title, string description, object context = null)
        {
            Phone.Notify($"Toast ({type}) " + (string.IsNullOrEmpty(title) ? "" : title + ": ") + description);
            return Task.FromResult(true);
        }
    }

    /// <summary>
    /// The platform geocoder: the nearest town of a small table within 30 km of the point, else
    /// no address.
    /// </summary>
    sealed class ReverseGeocodeService : IReverseGeocodeService
    {
        static readonly (string City, string Province, string Country, string CountryName, double Lat, double Lon)[] _towns =
        {
            ("Castro dei Volsci", "FR", "IT", "Italy", 41.5085797, 13.3895637),
            ("Pofi", "FR", "IT", "Italy", 41.5666, 13.4128),
            ("Ceccano", "FR", "IT", "Italy", 41.5686, 13.3347),
            ("Frosinone", "FR", "IT", "Italy", 41.6396, 13.3503),
            ("Cassino", "FR", "IT", "Italy", 41.4920, 13.8314),
            ("Latina", "LT", "IT", "Italy", 41.4676, 12.9037),
            ("Rome", "RM", "IT", "Italy", 41.9028, 12.4964),
            ("Naples", "NA", "IT", "Italy", 40.8518, 14.2681),
            ("Milan", "MI", "IT", "Italy", 45.4642, 9.1900),
            ("Paris", null, "FR", "France", 48.8566, 2.3522),
        };

        public Task<AddressModel> GetAddressForLocationAsync(double latitude, double longitude)
        {
            var nearest = _towns.OrderBy(t => Kilometres(latitude, longitude, t.Lat, t.Lon)).First();
            if (Kilometres(latitude, longitude, nearest.Lat, nearest.Lon) > 30)
                return Task.FromResult<AddressModel>(null);
            return Task.FromResult(new AddressModel
            {
                City = nearest.City,
                Locality = nearest.City,
                StateOrProvince = nearest.Province,
                CountryCode = nearest.Country,
                CountryName = nearest.CountryName,
                Latitude = latitude,
                Longitude = longitude
            });
        }

        // Great-circle distance.
        static double Kilometres(double lat1, double lon1, double lat2, double lon2)
        {
            const double rad = Math.PI / 180;
            var a = Math.Pow(Math.Sin((lat2 - lat1) * rad / 2), 2) +
                    Math.Cos(lat1 * rad) * Math.Cos(lat2 * rad) * Math.Pow(Math.Sin((lon2 - lon1) * rad / 2), 2);
            return 6371 * 2 * Math.Asin(Math.Sqrt(a));
        }
    }
}
