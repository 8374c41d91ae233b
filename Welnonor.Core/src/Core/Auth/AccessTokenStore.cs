using System.Threading;
using System.Threading.Tasks;
using Welnonor.Core.Interfaces;
using Xamarin.Auth;
using Xamarin.Forms;

namespace Welnonor.Core.Auth
{
    /// <summary>
    /// Reads and writes tokens in the platform account store, grouped under the app name as service
    /// id.
    /// </summary>
    public class AccessTokenStore
	{
		IAuthAccountStore _authAccountStore;
		string _serviceId;

		public AccessTokenStore()
		{
			// Both services come from the dependency service, so platform implementations must be
			// registered before construction.
			_authAccountStore = DependencyService.Get<IAuthAccountStore>();
            var appInfo = DependencyService.Get<IAppInformation>();
			_serviceId = appInfo.AppName;
		}

		public Task<AccessToken> GetAccessToken(string accountGuid)
		{
			// A null or empty guid gives a null task, not a task holding null, so callers must
			// check before awaiting.
			if (string.IsNullOrEmpty(accountGuid))
			{
				return null;
			}
			return GetAccessToken(accountGuid, CancellationToken.None);
		}

		/// <summary>
		///     Recupera o token correspondente ao usuario especificado, caso esta presente localmente no dispositivo.
		/// </summary>
		/// <returns>The access token.</returns>
		/// <param name="accountGuid">Identificador da conta local.</param>
		/// <param name="cancellationToken">Token para o cancelamento da operação.</param>
		public Task<AccessToken> GetAccessToken(string accountGuid, CancellationToken cancellationToken)
		{
			// Runs the store read on a worker task. The cancellation token only stops it if it has
			// not started yet.
			return Task.Factory.StartNew(() =>
			{
                return new AccessToken(_authAccountStore.GetAccount(accountGuid, _serviceId).Properties);
			}, cancellationToken);
		}

		/// <summary>
		///     Salva o token auferido pelo usuario especificado para armazenamento local.
		/// </summary>
		/// <param name="accountGuid">Identificador da conta local.</param>
		/// <param name="accessToken">Token a ser salvo.</param>
		public Task SaveAccessToken(string accountGuid, AccessToken accessToken)
		{
			return SaveAccessToken(accountGuid, accessToken, CancellationToken.None);
		}

		/// <summary>
		///     Salva o token auferido pelo usuario especificado para armazenamento local.
		/// </summary>
		/// <param name="accountGuid">Identificador da conta local.</param>
		/// <param name="accessToken">Token a ser salvo.</param>
		/// <param name="cancellationToken">Token para o cancelamento da opearação.</param>
		public Task SaveAccessToken(string accountGuid, AccessToken accessToken, CancellationToken cancellationToken)
		{
			// The account is keyed by the guid, and the token is kept as its property dictionary.
			return Task.Factory.StartNew(() => 
				_authAccountStore.SaveAccount(new Account(accountGuid, accessToken.ToDictionary()), _serviceId), cancellationToken);
		}
	}
}
