/*
 * Persists user preferences and the last known location as key/value pairs in the Plugin.Settings
 * store reached through CrossSettings.Current. Each static property pairs one key constant with
 * one default. The getter calls GetValueOrDefault, so the default is returned whenever nothing has
 * been saved under that key. The setter calls AddOrUpdateValue, which replaces any earlier value.
 * No property reads another, so they can be read and written in any order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Welnonor.Models;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Xamarin.Forms;

namespace Welnonor.Configuration
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class AppSettings
    {
        //Keyes
        private const string AccountGuidKey = "AccountGuid";
        /// <summary>
        /// These strings are what tie saved data to each property, so changing one leaves values
        /// saved under the old text unread, and the getter falls back to its default.
        /// </summary>
        private const string LastLoginDateUtcKey = "LastLoginDateUtcKey";
        private const string LastLocationCityNameKey = "LastLocationCityName";
        private const string LastLatitudeKey = "LastLatitude";
        private const string LastLongitudeKey = "LastLongitude";
        private const string LastAltitudeKey = "LastAltitude";
        private const string EnableGeolocalizationKey = "EnableGeolocalization";
        private const string EnableNotificationsKey = "EnableNotifications";
        /// <summary>
        /// The constant's name and its stored text differ; this key backs the VisibilityOfItem
        /// property below.
        /// </summary>
        private const string VisibilityOfLocationKey = "VisibilityOfItem";
        private const string LookingForGenderKey = "LookingForGender";
        private const string SearchRadiusKey = "SearchRadius";

        //Defaults
        private static readonly string AccountGuidDefault = String.Empty;
        /// <summary>
        /// DateTime.MinValue is the earliest value DateTime can hold, and it is returned until a
        /// login date has been saved.
        /// </summary>
        private static readonly DateTime LastLoginDateUtcDefault = DateTime.MinValue;
        private static readonly string LastLocationCityNameDefault = "Rome";
        private static readonly double LastLatitudeDefault = 100d;
        private static readonly double LastLongitudeDefault = 0d;
        private static readonly double LastAltitudeDefault = 0d;
        private static readonly bool EnableGeolocalizationDefault = true;
        private static readonly bool EnableNotificationsDefault = true;
        private static readonly EntityVisibilityEnum VisibilityOfItemDefault = EntityVisibilityEnum.Everyone;
        private static readonly GenderEnum LookingForGenderDefault = GenderEnum.N; // Not specified (N)
        private static readonly double SearchRadiusDefault = 100000d; // 100 km/62 miles

        /// <summary>
        /// Because this is an expression-bodied property, CrossSettings.Current is fetched again on
        /// every read or write rather than held in a field.
        /// </summary>
        private static ISettings CurrentSettings => CrossSettings.Current;

        public static string AccountGuid
        {
            get
            {
                // Debug.Assert runs only in debug builds, and since the default is String.Empty
                // the assertion holds.
                Debug.Assert(AccountGuidDefault != null, "AccountGuidDefault != null");
                return CurrentSettings.GetValueOrDefault(AccountGuidKey, AccountGuidDefault);
            }
            set
            {
                // Writing replaces any earlier stored value, and the value's format is not checked
                // here.
                CurrentSettings.AddOrUpdateValue(AccountGuidKey, value);
            }
        }

        public static DateTime LastLoginDateUtc
        {
            get
            {
                return CurrentSettings.GetValueOrDefault(LastLoginDateUtcKey, LastLoginDateUtcDefault);
            }
            set
            {
                // The whole DateTime value is handed to the settings store; whether it is UTC is
                // up to the caller.
                CurrentSettings.AddOrUpdateValue(LastLoginDateUtcKey, value);
            }
        }

        public static string LastLocationCityName
        {
            get
            {
                // Until a city name is saved, "Rome" is returned, independent of the stored
                // latitude and longitude.
                return CurrentSettings.GetValueOrDefault(LastLocationCityNameKey, LastLocationCityNameDefault);
            }
            set
            {
                CurrentSettings.AddOrUpdateValue(LastLocationCityNameKey, value);
            }
        }

        public static double LastLatitude
        {
            get
            {
                return CurrentSettings.GetValueOrDefault(LastLatitudeKey, LastLatitudeDefault);
            }
            set
            {
                // Latitude, longitude and altitude are saved by three separate calls, so a caller
                // that updates the location should set all three.
                CurrentSettings.AddOrUpdateValue(LastLatitudeKey, value);
            }
        }

        public static double LastLongitude
        {
            get
            {
                return CurrentSettings.GetValueOrDefault(LastLongitudeKey, LastLongitudeDefault);
            }
            set
            {
                CurrentSettings.AddOrUpdateValue(LastLongitudeKey, value);
            }
        }

        public static double LastAltitude
        {
            get
            {
                return CurrentSettings.GetValueOrDefault(LastAltitudeKey, LastAltitudeDefault);
            }
            set
            {
                CurrentSettings.AddOrUpdateValue(LastAltitudeKey, value);
            }
        }

        public static bool EnableGeolocalization
        {
            get
            {
                return CurrentSettings.GetValueOrDefault(EnableGeolocalizationKey, EnableGeolocalizationDefault);
            }
            set
            {
                CurrentSettings.AddOrUpdateValue(EnableGeolocalizationKey, value);
            }
        }

        public static bool EnableNotifications
        {
            get
            {
                return CurrentSettings.GetValueOrDefault(EnableNotificationsKey, EnableNotificationsDefault);
            }
            set
            {
                CurrentSettings.AddOrUpdateValue(EnableNotificationsKey, value);
            }
        }

        public static EntityVisibilityEnum VisibilityOfItem
        {
            get 
            {
                // Reads and writes under the key whose text is "VisibilityOfItem", returning
                // Everyone until something is saved.
                return CurrentSettings.GetValueOrDefault(VisibilityOfLocationKey, VisibilityOfItemDefault);
            }
            set
            {
                CurrentSettings.AddOrUpdateValue(VisibilityOfLocationKey, value);
            }
        }

        public static GenderEnum LookingForGender
        {
            get
            {
                // Until a value is saved, GenderEnum.N is returned, the member marked Not
                // Specified in the enum.
                return CurrentSettings.GetValueOrDefault(LookingForGenderKey, LookingForGenderDefault);
            }
            set
            {
                CurrentSettings.AddOrUpdateValue(LookingForGenderKey, value);
            }
        }

        public static double SearchRadius
        {
            get
            {
                // Until a radius is saved, 100000 is returned; the setter stores any double
                // without a range check.
                return CurrentSettings.GetValueOrDefault(SearchRadiusKey, SearchRadiusDefault);
            }
            set
            {
                CurrentSettings.AddOrUpdateValue(SearchRadiusKey, value);
            }
        }
    }
}
