/*
 * Xamarin.Forms application root: the constructor sets up page navigation, connectivity and
 * location tracking, a repeating keep-online timer and message handlers, then chooses the first
 * page. Navigation must be configured in InitializeApp before StartApplication calls Initialize on
 * the same service. Signed-in state is never cached: the location handler, the timer and
 * StartApplication each re-read AccessToken, which goes to the token store on every read. Static
 * members (ServerConfiguration, VmLocator, IsNetworkAvailable, GeoLocator, IsStartApp) are shared
 * app-wide.
 */
using System;
using Welnonor.Core.Extensions;
using Welnonor.Core.Interfaces;
using Welnonor.ViewModels;
using Xamarin.Forms;
using CommonServiceLocator;
using Plugin.Connectivity;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Welnonor.Configuration;
using Welnonor.Core.Auth;
using Welnonor.Core.Constants;
using Welnonor.Core.Models.Common;
using Welnonor.Core.Services;
using Welnonor.Models;
using Welnonor.Services;
using Welnonor.Services.Messages;
using Welnonor.ViewModels.Base;
using Welnonor.Views;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;

namespace Welnonor
{
    public partial class App : Application
    {
        private IHudMessage _hud;
        private NavigationService _navigationService;
        private static ViewModelLocator _vmLocator;
        private static OAuthServerConfiguration _serverAuthConfiguration;
        private AccessToken _accessToken;
        private AccountProfileModel _currentAccount;

        public static App Current => Application.Current as App;
        public MasterDetailPage RootMasterDetailPage { get; private set; }
        public AccountProfileModel CurrentAccount
        {
            // Creates an empty profile on first read, so the getter never returns null, even after
            // null is assigned.
            get { return _currentAccount ?? (_currentAccount = new AccountProfileModel()); }
            set { _currentAccount = value; }
        }
        public AddressModel CurrentLocation { get; set; }
        /// <summary>
        /// Built once from AppConfiguration values on first read, then reused by every
        /// AccountServices created here.
        /// </summary>
        public static OAuthServerConfiguration ServerConfiguration => _serverAuthConfiguration ?? (_serverAuthConfiguration = new OAuthServerConfiguration(AppConfiguration.WebServiceBaseUrl,AppConfiguration.AccessTokenUri,AppConfiguration.DeleteRefreshTokenUri,AppConfiguration.ClientId,AppConfiguration.ClientSecret,AppConfiguration.ServerTimeout));
        /// <summary>
        /// Recomputed on every access. An empty account guid gives null. Otherwise the token store
        /// is queried and blocked on with Result. The field is overwritten each time, never read
        /// back.
        /// </summary>
        public AccessToken AccessToken => _accessToken = AppSettings.AccountGuid.IsEmpty() ? null : new AccessTokenStore().GetAccessToken(AppSettings.AccountGuid).Result;
        /// <summary>
        /// Resolved lazily, so the exception handler, which reads _hud directly, skips Dismiss
        /// until something has read Hud.
        /// </summary>
        public IHudMessage Hud => _hud ?? (_hud = DependencyService.Get<IHudMessage>());
        public static ViewModelLocator VmLocator => _vmLocator ?? (_vmLocator = new ViewModelLocator());
        public static bool IsNetworkAvailable { get; set; }
        /// <summary>
        /// Starts true and becomes false at the first OnSleep, so code can tell a cold start from a
        /// resume.
        /// </summary>
        public static bool IsStartApp = true;
        public static IGeolocator GeoLocator { get; set; }
        private void InitializeApp()
        {
            // Every page type the navigation service can open is configured here; a page type not
            // listed cannot be reached through it.
            _navigationService = new NavigationService();
            _navigationService.Configure(typeof(HomePage));
            _navigationService.Configure(typeof(PlaceListPage));
            _navigationService.Configure(typeof(PlaceDetailsPage));
            _navigationService.Configure(typeof(PlaceAddEditPage));
            _navigationService.Configure(typeof(PlacePeoplePage));
            _navigationService.Configure(typeof(PeoplePage));
            _navigationService.Configure(typeof(ProfilePage));
            _navigationService.Configure(typeof(ProfileEditPage));
            _navigationService.Configure(typeof(CategoryListPage));
            _navigationService.Configure(typeof(PlaceRatingPage));
            _navigationService.Configure(typeof(NotificationPage));
            _navigationService.Configure(typeof(AboutPage));
            _navigationService.Configure(typeof(WelcomePage));
            _navigationService.Configure(typeof(LoginPage));
            _navigationService.Configure(typeof(RegisterPage));
            _navigationService.Configure(typeof(SettingsPage));
            _navigationService.Configure(typeof(MapPage));
            _navigationService.Configure(typeof(ImagesAlbumPage));
            _navigationService.Configure(typeof(ImagePage));
            // If an earlier registration exists, it stays in effect and its factory keeps
            // returning the service it captured.
            if (!SimpleIoc.Default.IsRegistered<ICustomNavigationService>())
                SimpleIoc.Default.Register<ICustomNavigationService>(() => _navigationService);
            //Check network connectivity
            IsNetworkAvailable = CrossConnectivity.Current.IsConnected;
            // Keeps the static flag in step with connectivity changes for the life of the app.
            CrossConnectivity.Current.ConnectivityChanged += (sender, e) =>
            {
                IsNetworkAvailable = e.IsConnected;
            };
            //Track Account Locations
            GeoLocator = CrossGeolocator.Current;
            GeoLocator.DesiredAccuracy = AppConfiguration.GeolocationDesiredAccuracy;
            
            // Seeded from the last saved values, so a location exists before any new fix arrives.
            CurrentLocation = new AddressModel()
            {
                City = AppSettings.LastLocationCityName,
                Latitude = AppSettings.LastLatitude,
                Longitude = AppSettings.LastLongitude,
                Altitude = AppSettings.LastAltitude
            };

            // Fire-and-forget: the constructor does not wait for listening to start.
            if (AppSettings.EnableGeolocalization)
                TrackAccountLocationAsync();

            //Keep Online between short pauses
            Device.StartTimer(TimeSpan.FromMilliseconds(AppConfiguration.AccountKeepOnlineIntervall), () =>
            {
                // Not awaited, so a slow request does not delay the timer.
                KeepOnlineCurrentAccountAsync();
                // Returning true reschedules the timer, so it repeats for as long as the app runs.
                return true;
            });
        }
        private async void TrackAccountLocationAsync()
        {
            // The third argument leaves out heading. The handler below is attached only after
            // listening has started.
            await GeoLocator.StartListeningAsync(AppConfiguration.GeolocationListeningMinTime, AppConfiguration.GeolocationListeningMinDistance, false);

            GeoLocator.PositionChanged += async (sender, e) =>
            {
                // Positions are posted only while a token exists, so signed-out users send
                // nothing. Each event builds a new AccountServices with the current token.
                if (Current.AccessToken != null)
                {
                    var accountServices = new AccountServices(ServerConfiguration, Current.AccessToken);
                    await accountServices.PostLastLocationAsync(e.Position);
                }
            };
        }
        private async void KeepOnlineCurrentAccountAsync()
        {
            // Without a token this tick does nothing. Signing in later lets the next tick send the
            // keep-online call.
            if (Current.AccessToken != null)
            {
                var accountServices = new AccountServices(ServerConfiguration, Current.AccessToken);
                await accountServices.KeepOnlineAsync();
            }
        }

        private void SubscribeToMessages()
        {
            // View models publish exceptions under this key. The toast is shown on the main thread
            // because it touches the UI.
            MessagingCenter.Subscribe<BaseViewModel, Exception>(this, DefaultMessagesKey.ExceptionOccurred, (viewModel, exception) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        _hud?.Dismiss();

                        string message = exception.Message;
                        // A 450-character message is cut to its first 300 characters before being
                        // shown.
                        if (message.Length > 300)
                            message = message.Substring(0, 300);

                        message.ToToast(ToastNotificationType.Error, "Ops");
                    }
                    catch (Exception)
                    {
                    }
                });
            });
            // With no MainPage the task is null, so OnCompleted is not called.
            MessagingService.Current.Subscribe<MessagingServiceAlert>(DefaultMessagesKey.DisplayAlert, async (service, info) => { var task = Current?.MainPage?.DisplayAlert(info.Title, info.Message, info.Cancel); if (task != null) { await task; info?.OnCompleted?.Invoke(); } });
            // OnCompleted receives true when the positive button is chosen and false otherwise.
            MessagingService.Current.Subscribe<MessagingServiceQuestion>(DefaultMessagesKey.DisplayQuestion, async (service, info) => { var task = Current?.MainPage?.DisplayAlert(info.Title, info.Question, info.Positive, info.Negative); if (task != null) { var result = await task; info?.OnCompleted?.Invoke(result); } });
            // OnCompleted receives the text of the chosen button from the action sheet.
            MessagingService.Current.Subscribe<MessagingServiceChoice>(DefaultMessagesKey.DisplayChoise, async (service, info) => { var task = Current?.MainPage?.DisplayActionSheet(info.Title, info.Cancel, info.Destruction, info.Items); if (task != null) { var result = await task; info?.OnCompleted?.Invoke(result); } });
        }

        #region CONSTRUCTOR

        public App()
        {
            InitializeComponent();
            InitializeApp();
            SubscribeToMessages();
            // Runs last, because it needs the navigation service configured by InitializeApp.
            StartApplication();
        }

        public void StartApplication()
        {
            // Without a token only the welcome flow is shown, and RootMasterDetailPage stays null.
            if (AccessToken == null)
            {
                var page = new NavigationPage(new WelcomePage());
                _navigationService.Initialize(page);
                MainPage = page;
            }
            else
            {
                // With a token the home page becomes the navigation root, inside a master-detail
                // page with the side menu as master.
                var page = new NavigationPage(new HomePage());
                _navigationService.Initialize(page);
                RootMasterDetailPage = new MasterDetailPage()
                {
                    Master = new SideMenuPage(),
                    Detail = page,
                };
                MainPage = RootMasterDetailPage;
            }
        }

        #endregion

        #region APPLICATION LIFECYCLE

        protected override void OnStart() { base.OnStart(); }
        protected override void OnSleep() { IsStartApp = false; base.OnSleep(); }
        protected override void OnResume() { base.OnResume(); }

        #endregion
    }
}
