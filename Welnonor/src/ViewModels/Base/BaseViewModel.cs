/*
 * Shared base for the view models, built on MVVM Light's ViewModelBase. It holds the injected
 * navigation service, a busy flag kept alongside its inverse, and cached navigation and menu
 * commands. It also has helpers to log out, check that the backend is reachable, and get a photo
 * from the gallery or the camera. Each command is created the first time its property is read and
 * is stored in a field, so later reads return the same instance. An unreachable service or missing
 * photo support is shown to the user by sending a DisplayAlert message through MessagingService.
 */
namespace Welnonor.ViewModels.Base
{
    #region Using 

    using Xamarin.Forms;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Views;
	using GalaSoft.MvvmLight.Command;
	using Welnonor.Services;
    using Welnonor.Core.Interfaces;
	using Welnonor.Views;
	using Welnonor.Core.Constants;
	using Welnonor.Core.Services;
	using System;
	using Welnonor.Services.Messages;
	using Xamarin.Forms.Internals;
	using Welnonor.Helpers;
	using Welnonor.Configuration;
	using Welnonor.Core.Extensions;
	using Welnonor.Core.Models.Common;
    using SlideOverKit;
	using System.Net.Http;
	using Welnonor.Core.Auth;
	using System.Threading.Tasks;
	using System.IO;
	using Welnonor.Models;
	using Plugin.Connectivity;
	using Welnonor.Services.Base;
	using Plugin.Media;
	using Plugin.Media.Abstractions;

    #endregion

    public class BaseViewModel : ViewModelBase
    {
        #region Fields

        private bool _isBusy;
        private IAppInformation _appInformation;
        /// <summary>
        /// Protected so that derived view models navigate with the same service instance that was
        /// passed to this constructor.
        /// </summary>
        protected readonly ICustomNavigationService _navigationService;

        #endregion
        
        #region Constructors


        public BaseViewModel(ICustomNavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        #endregion

        #region Propperties

        public IAppInformation AppInformation
        {
            // Resolved from DependencyService on the first read and then cached. If Get returns
            // null, the field stays null and the lookup runs again on the next read.
            get { return _appInformation ?? (_appInformation = DependencyService.Get<IAppInformation>()); }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                // Set raises PropertyChanged only when the value really changes. The second Set
                // keeps _isNotBusy as the exact inverse of _isBusy.
                Set(ref _isBusy, value);
                Set(ref _isNotBusy, !value);
            }
        }
        /// <summary>
        /// Starts as true so that it matches the default of false in _isBusy before IsBusy is first
        /// assigned.
        /// </summary>
        private bool _isNotBusy = true;

        #endregion

        #region Commands

        private RelayCommand<string> _navitageToPageCommand;
        private RelayCommand _navitageBackCommand;
        private RelayCommand _gotoAccountProfileCommand;
        private RelayCommand _showSideMenuCommand;
        private RelayCommand _settingsCommand;

        public RelayCommand ShowSideMenuCommand
        {
            get
            {
                // The second lambda is CanExecute. It always returns true, so the bound control is
                // never disabled. The same pattern is used for every command below.
                return _showSideMenuCommand ?? (_showSideMenuCommand = new RelayCommand(
                      () =>
                      {
                          CommonHelpers.ShowSideMenu(true);
                      },
                      () =>
                      {
                          return true;
                      }));
            }
        }

		public RelayCommand SettingsCommand
        {
            get
            {
				return _settingsCommand ?? (_settingsCommand = new RelayCommand(
					  () =>
					  {
						  _navigationService.NavigateTo("SettingsPage");
					  },
					  () =>
					  {
						  return true;
					  }));
            }
        }

        public RelayCommand GotoAccountProfileCommand
        {
            get
            {
                return _gotoAccountProfileCommand ?? (_gotoAccountProfileCommand = new RelayCommand(
                      () =>
                      {
                          // Passes the current account as the navigation parameter, so the profile
                          // page opens on the signed-in user's profile.
                          _navigationService.NavigateTo("ProfilePage", App.Current.CurrentAccount);
                      },
                      () =>
                      {
                          return true;
                      }));
            }
        }

        public RelayCommand<string> NavigateToPageCommand
        {
            get
            {
                // The page key comes from the command parameter, for example a CommandParameter
                // set in XAML. It goes straight to NavigateTo without any check.
                return _navitageToPageCommand ?? (_navitageToPageCommand = new RelayCommand<string>(
                      (pageName) =>
                      {
                          _navigationService.NavigateTo(pageName);
                      },
                      (pageName) =>
                      {
                          return true;
                      }));
            }
        }

		public RelayCommand NavigateBackCommand
        {
            get
            {
                return _navitageBackCommand ?? (_navitageBackCommand = new RelayCommand(
                      () =>
                      {
                          // The task is not awaited, so Execute returns before the back navigation
                          // finishes.
                          _navigationService.NavigateBackAsync();
                      },
                      () =>
                      {
                          return true;
                      }));
            }
        }

		#endregion

		#region Methods 

		/// <summary>
		/// Asks the server to delete the refresh token for the current access token. Local account
		/// data is removed only if the server confirms or force is true. Example: force is false
		/// and the server returns false, so the stored account stays. If the call throws, only
		/// AccountGuid is cleared and IsStartApp is left unchanged. StartApplication runs after the
		/// try/catch in each of these cases.
		/// </summary>
		public async Task LogoutAsync(bool force = false)
        {
			try
			{
				var result = await new AuthServices(App.ServerConfiguration).DeleteRefreshToken(App.Current.AccessToken);
				
				if (result || force)
				{
					// DeleteAccount reads AppSettings.AccountGuid. The guid must therefore be
					// cleared only after this call; clearing it first would pass an empty key.
					DependencyService.Get<IAuthAccountStore>().DeleteAccount(AppSettings.AccountGuid, AppInformation.AppName);
					AppSettings.AccountGuid = string.Empty;

					App.IsStartApp = true;
				}
			}
			catch(Exception)
			{
				AppSettings.AccountGuid = string.Empty;
			}

			App.Current.StartApplication();
        }

        public async Task<bool> IsServicesAvailableAsync()
        {            
           // BaseServices is built with null as its second argument and is used only to test
           // availability. On failure, the user sees an alert titled with the app name, and the
           // method returns false.
           if (!await new BaseServices(App.ServerConfiguration, null).IsServiceAvailableAsync())
            {
                MessagingService.Current.SendMessage<MessagingServiceAlert>(DefaultMessagesKey.DisplayAlert, 
                    new MessagingServiceAlert
                    {
                        Cancel = "Ok".Translate(),
                        Title = AppInformation.AppName,
                        Message = "ServicesIsNotAvailable".Translate(),
                        OnCompleted = null,
                    });

                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns null in three cases: there is no main page to show the action sheet on, the user
        /// picks neither option, or the chosen source is not supported. The choice is found by
        /// comparing the returned text with the two translated labels, so those labels must differ.
        /// </summary>
        public async Task<MediaFile> PickOrTakePhoto()
        {
            var messagePickPhoto = "PickPhotoFromGallery".Translate();
            var messageTakePhoto = "TakePhotoFromCamera".Translate();

            // The null-conditional chain yields a null Task when App.Current or MainPage is null.
            // The check below catches that before the await.
            var actionSheet = App.Current?.MainPage?.DisplayActionSheet("PickOrTakePhoto".Translate(), "Cancel".Translate(), null, messagePickPhoto, messageTakePhoto);

            if (actionSheet == null)
            {
                return null;
            }

            var method = await actionSheet;

            MediaFile photo = null;

            if (method == messagePickPhoto)
            {
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    MessagingService.Current.SendMessage<MessagingServiceAlert>(DefaultMessagesKey.DisplayAlert,
                        new MessagingServiceAlert
                        {
                            Cancel = "Ok".Translate(),
                            Message = "PickPhotoNotSupported".Translate(),
                            OnCompleted = null,
                            Title = "NoPhotoAvailable".Translate(),
                        });

                    return null;
                }

                // Gallery picks are resized to the Medium size and compressed at quality 75, the
                // same settings the camera path uses.
                var options = new PickMediaOptions()
                {
                    PhotoSize = PhotoSize.Medium,
                    CompressionQuality = 75,
                };

                photo = await CrossMedia.Current.PickPhotoAsync(options);
            }
            else if (method == messageTakePhoto)
            {
                // Both flags must be true: a device with a camera that does not support taking
                // photos still gets the alert.
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    MessagingService.Current.SendMessage<MessagingServiceAlert>(DefaultMessagesKey.DisplayAlert,
                        new MessagingServiceAlert
                        {
                            Cancel = "Ok".Translate(),
                            Message = "CameraNotAvailable".Translate(),
                            OnCompleted = null,
                            Title = "NoCameraAvailable".Translate(),
                        });

					return null;
                }


				StoreCameraMediaOptions options = new StoreCameraMediaOptions
				{
					AllowCropping = true,
					SaveToAlbum = true,
					Directory = AppInformation.AppName,
					PhotoSize = PhotoSize.Medium,
					CompressionQuality = 75,
					Name = string.Format("photo_{0:yyyyMMdd}_{1:HHmmss}", DateTime.UtcNow, DateTime.UtcNow),
				};

                photo = await CrossMedia.Current.TakePhotoAsync(options);
            }

            return photo;
        }

        #endregion Methods
    }
}
