/*
 * Backs a sign-in and sign-up screen. Login is enabled only while both credential fields are
 * non-empty, and the property setters keep that state current by raising CanExecuteChanged.
 * Registration checks the form locally, posts it to the account service, copies the credentials
 * into the login fields and then follows the same sign-in path. Sign-in fetches an access token,
 * saves the account guid to settings and the token to the token store, then starts the app; a
 * failed step ends in an alert message.
 */
using Welnonor.Core.Constants;
using Welnonor.Core.Extensions;
using Welnonor.Services.Messages;
using GalaSoft.MvvmLight.Command;
using System.Threading.Tasks;
using Welnonor.Services;
using Welnonor.ViewModels.Base;
using Welnonor.Configuration;
using Welnonor.Core.Services;
using Welnonor.Helpers;
using Welnonor.Core.Auth;
using Welnonor.Core.Interfaces;
using Welnonor.Core.Models.Response;
using Welnonor.Models;
using Xamarin.Forms;

namespace Welnonor.ViewModels
{
	public class AuthenticationViewModel : BaseViewModel
	{
		#region Fields
		private string _emailOrPhoneNumber;
		private string _password;
		private RelayCommand _loginCommand;
		private AccountRegistrationModel _registration;
		private RelayCommand _registerCommand;
		#endregion

		#region Properties
		public string EmailOrPhoneNumber
		{
			get { return _emailOrPhoneNumber; }
			set 
			{ 
				Set(ref _emailOrPhoneNumber, value); 
				// Makes LoginCommand check its predicate again, so the button's enabled state
				// follows every edit.
				LoginCommand.RaiseCanExecuteChanged(); 
			}
		}
		public string Password
		{
			get { return _password; }
			set 
			{ 
				Set(ref _password, value); 
				LoginCommand.RaiseCanExecuteChanged();
			}
		}
		public AccountRegistrationModel Registration
		{
			get { return _registration; }
			set { Set(ref _registration, value); }
		}
		#endregion

		#region Commands
		public RelayCommand LoginCommand
		{
			get
			{
				return _loginCommand ?? (_loginCommand = new RelayCommand(async () =>
				{
					await AuthenticateUser();
				},					
				() =>
				{
					// Both fields must pass the IsEmpty check; e.g. a filled email with an empty
					// password keeps login disabled.
					return !EmailOrPhoneNumber.IsEmpty() && !Password.IsEmpty();
				}));   
			}
		}

		public RelayCommand RegisterCommand
		{
			get
			{
				return _registerCommand ?? (_registerCommand = new RelayCommand(async () =>
				{
					await RegisterUser();
				}));
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Checks the form, registers the account and, once the server accepts it, signs in with
		/// the same credentials.
		/// </summary>
		private async Task RegisterUser()
		{
			var registration = Registration;
			// The first failing check wins, its resource key is shown as a toast, and null means
			// every check passed. The order is: trimmed first name, then trimmed last name against
			// their minimum lengths, a non-empty email-or-phone, email format only when the value
			// contains '@' (so phone numbers skip it), then untrimmed password length. E.g. an
			// empty first name together with a bad email reports only EnterFirstName.
			var invalidKey = (registration.FirstName?.Trim().Length ?? 0) < AppConfiguration.MinFirstNameLenght ? "EnterFirstName"
				: (registration.LastName?.Trim().Length ?? 0) < AppConfiguration.MinLastNameLenght ? "EnterLastName"
				: registration.EmailOrPhoneNumber.IsEmpty() ? "EnterEmailOrProneNumber"
				: registration.EmailOrPhoneNumber.Contains("@") && !registration.EmailOrPhoneNumber.IsValidEmail() ? "EnteredEmailIsNotValid"
				: (registration.Password?.Length ?? 0) < AppConfiguration.MinPasswordLenght ? "InsertYourPasswordDescription"
				: null;
			if (invalidKey != null)
			{
				invalidKey.Translate().ToToast();
				return;
			}

			// The HUD is disposed whenever this block exits, early returns included, so it is gone
			// before AuthenticateUser opens its own HUD.
			using (var hud = new HUD("Loading".Translate()))
			{
				if (!await IsServicesAvailableAsync())
					return;

				// Sends the name of the current culture reported by the translate service along
				// with the registration.
				registration.LanguageCulture = DependencyService.Get<ITranslateService>().GetCurrentCultureInfo().Name;
				var response = await new AccountServices(App.ServerConfiguration, null).RegisterAccountAsync(registration);
				// A null response and any code other than OK both count as failure; with no
				// response the alert's message is null.
				if (response == null || response.Code != ResponseCode.OK)
				{
					MessagingService.Current.SendMessage(DefaultMessagesKey.DisplayAlert, new MessagingServiceAlert
					{
						Cancel = "Ok".Translate(),
						Message = response?.Message,
						Title = "Register".Translate()
					});
					return;
				}
			}

			// Assigning through the properties, not the fields, also refreshes LoginCommand's
			// enabled state before sign-in runs.
			EmailOrPhoneNumber = registration.EmailOrPhoneNumber;
			Password = registration.Password;
			await AuthenticateUser();
		}

		private async Task AuthenticateUser()
		{
			var result = await AuthenticateWithBackend();
			if (result)
			{
				// Start app
				App.Current.StartApplication();
			}
		}

		/// <summary>
		/// Returns true only when a token was obtained and saved. Unavailable services return false
		/// straight away, and a null token shows the wrong-credentials alert before returning
		/// false.
		/// </summary>
		public async Task<bool> AuthenticateWithBackend()
		{
			using (var hud = new HUD("Loading".Translate()))
			{
				// Check availability of remote services
				var succeed = await IsServicesAvailableAsync();
				if (!succeed)
				{
					return false;
				}

				// Retrieve user's access token
				var authServices = new AuthServices(App.ServerConfiguration);
				var accessToken = await authServices.GetUserAccessToken(EmailOrPhoneNumber, Password, string.Empty);
				if (accessToken != null)
				{
					// Save account guid
					AppSettings.AccountGuid = accessToken.AccountGuid;

					// Save user's access token previously retrieved from backend
					var tokenStore = new AccessTokenStore();
					// The token is stored under the guid just written to settings, so AccountGuid
					// must be assigned before this call.
					await tokenStore.SaveAccessToken(AppSettings.AccountGuid, accessToken);

					return true;
				}

				// Show error message
				MessagingService.Current.SendMessage(DefaultMessagesKey.DisplayAlert, new MessagingServiceAlert
				{
					Cancel = "Ok".Translate(),
					Message = "LoginWrongCredentials".Translate(),
					Title = "Login".Translate()
				});
				return false;
			}
		}
		#endregion

		#region Constructors
		public AuthenticationViewModel(ICustomNavigationService navigationService)
			: base(navigationService)
		{
		}
		#endregion
	}
}
