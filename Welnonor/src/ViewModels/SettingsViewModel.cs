/*
 * Keeps the settings screen's switches in step with the values stored in AppSettings. Each setter
 * writes its value straight back to storage. The three location-visibility switches act as a radio
 * group over one stored enum value. Turning a switch on stores its value, and then all three flags
 * are recomputed from storage, so only the matching switch stays on. A change to geolocation also
 * sends a ChangedEnableGeolocalization message.
 */
namespace Welnonor.ViewModels
{
    #region Using 

    using GalaSoft.MvvmLight;
    using Xamarin.Forms;
    using Welnonor.Services;
    using Welnonor.Core.Constants;
    using Welnonor.Helpers;

    using Welnonor.Configuration;
    using Welnonor.Core.Services;
    using Welnonor.ViewModels.Base;
	using Welnonor.Models;
	using Welnonor.Core.Extensions;
	using Welnonor.Core.Interfaces;
	using Plugin.Settings;

    #endregion

    public class SettingsViewModel : BaseViewModel
    {
        #region Constructors

        public SettingsViewModel(ICustomNavigationService navigationService) 
            : base(navigationService)
        {
            // Loading goes through the public setters, so the stored values are written back
            // unchanged. Example: geolocation is stored as true and the field starts false, so the
            // message is sent during construction.
            LoadAppSettings();
        }

        #endregion

        #region Bindable Properties

        private bool _enableGeolocalization;
        public bool EnableGeolocalization
        {
            get { return _enableGeolocalization; }
            set
            {
                // The value is stored before the comparison. The message goes out only when the
                // value differs from the current field.
                AppSettings.EnableGeolocalization = value;

                if (_enableGeolocalization != value)
                {
                    MessagingService.Current.SendMessage(DefaultMessagesKey.ChangedEnableGeolocalization);
                }

                Set(ref _enableGeolocalization, value);
            }
        }

        private bool _visibilityOfLocationEveryone;
        public bool VisibilityOfLocationEveryone
        {
            get { return _visibilityOfLocationEveryone; }
            set
            {
                Set(ref _visibilityOfLocationEveryone, value);
                // Setting false does not change the stored value. Example: the stored value is
                // Everyone and the user turns Everyone off. The recompute below sets Everyone back
                // to true and raises PropertyChanged, so the switch flips back on.
                if (value)
                {
                    AppSettings.VisibilityOfItem = EntityVisibilityEnum.Everyone;
                }

                EnableSwitchsVisibilityOfLocation();
            }
        }

        private bool _visibilityOfLocationNobody;
        public bool VisibilityOfLocationNobody
        {
            get { return _visibilityOfLocationNobody; }
            set
            {
                Set(ref _visibilityOfLocationNobody, value);
                if (value)
                {
                    AppSettings.VisibilityOfItem = EntityVisibilityEnum.Nobody;
                }

                EnableSwitchsVisibilityOfLocation();
            }

        }

        private bool _visibilityOfLocationOnlyMyFriends;
        public bool VisibilityOfLocationOnlyMyFriends
        {
            get { return _visibilityOfLocationOnlyMyFriends; }
            set
            {
                Set(ref _visibilityOfLocationOnlyMyFriends, value);
                if (value)
                {
                    AppSettings.VisibilityOfItem = EntityVisibilityEnum.OnlyMyFriends;
                }

                EnableSwitchsVisibilityOfLocation();
            }
        }

        private bool _enableNotifications;
        public bool EnableNotifications
        {
            get { return _enableNotifications; }
            set
            {
                AppSettings.EnableNotifications = value;
                Set(ref _enableNotifications, value);
            }
        }

        #endregion
        
        /// <summary>
        /// Each visibility assignment that comes out false only triggers a recompute from the
        /// stored value. The final state of all three flags therefore always matches
        /// AppSettings.VisibilityOfItem.
        /// </summary>
        private void LoadAppSettings()
        {
            EnableGeolocalization = AppSettings.EnableGeolocalization;

            VisibilityOfLocationEveryone = AppSettings.VisibilityOfItem == EntityVisibilityEnum.Everyone;
            VisibilityOfLocationNobody = AppSettings.VisibilityOfItem == EntityVisibilityEnum.Nobody;
            VisibilityOfLocationOnlyMyFriends = AppSettings.VisibilityOfItem == EntityVisibilityEnum.OnlyMyFriends;

            EnableNotifications = AppSettings.EnableNotifications;
        }

        /// <summary>
        /// Writes the backing fields directly instead of going through the setters. The setters
        /// call this method, so using them here would recurse. PropertyChanged is then raised for
        /// all three flags so that the view re-reads them.
        /// </summary>
        private void EnableSwitchsVisibilityOfLocation()
        {
            _visibilityOfLocationEveryone = AppSettings.VisibilityOfItem == EntityVisibilityEnum.Everyone;
            RaisePropertyChanged(() => VisibilityOfLocationEveryone);

            _visibilityOfLocationNobody = AppSettings.VisibilityOfItem == EntityVisibilityEnum.Nobody;
            RaisePropertyChanged(() => VisibilityOfLocationNobody);
            
            _visibilityOfLocationOnlyMyFriends = AppSettings.VisibilityOfItem == EntityVisibilityEnum.OnlyMyFriends;
            RaisePropertyChanged(() => VisibilityOfLocationOnlyMyFriends);
        }
    }
}
