/*
 * Platform-specific storage of Xamarin.Auth accounts, keyed by account guid and a service id;
 * AccessTokenStore passes the app name as that service id.
 */
using Xamarin.Auth;

namespace Welnonor.Core.Auth
{
    public interface IAuthAccountStore
	{
        Account GetAccount(string accountGuid, string serviceId);

		void SaveAccount(Account account, string serviceId);

		string GetAccountPassword (string accountGuid, string serviceId);

		string GetAccountProperty (string accountGuid, string propertyName, string serviceId);

		void DeleteAccount (string accountGuid, string serviceId);

		void ListAllAccounts(string serviceId);
	}
}
