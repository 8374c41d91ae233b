/*
 * Base for the REST service classes: holds the OAuth server configuration and access token handed
 * to derived services, and offers a reachability check against the "isserviceavailable" endpoint
 * in asynchronous and blocking forms.
 */
using System;
using System.Threading.Tasks;
using Welnonor.Core.Auth;
using Welnonor.Core.Extensions;
using Welnonor.Core.Models.Response;
using Welnonor.Core.Services;

namespace Welnonor.Services.Base
{
    public class BaseServices
    {
        protected readonly OAuthServerConfiguration _oAuthServerConfiguration;
        protected readonly AccessToken _accessToken;

        private const string ENDPOINT_GET_IS_SERVICE_AVAILABLE = "isserviceavailable";


        public BaseServices(OAuthServerConfiguration oAuthServerConfiguration, AccessToken accessToken)
        {
            _oAuthServerConfiguration = oAuthServerConfiguration;
            _accessToken = accessToken;
        }

        public virtual async Task<bool> IsServiceAvailableAsync()
        {
            // The check passes null where derived services pass the access token.
            var restSrv = new RestService<string>(_oAuthServerConfiguration, null);
            var endpoint = _oAuthServerConfiguration.GetAbsoluteUri(ENDPOINT_GET_IS_SERVICE_AVAILABLE);

            var response = await restSrv.GetAsync(endpoint);

            // Available only when a response arrived and its code is OK; a null response counts as
            // unavailable.
            return response != null && response.Code == ResponseCode.OK;
        }

        public virtual bool IsServiceAvailable()
        {
            var restSrv = new RestService<string>(_oAuthServerConfiguration, null);
            var endpoint = _oAuthServerConfiguration.GetAbsoluteUri(ENDPOINT_GET_IS_SERVICE_AVAILABLE);

            // Blocks the calling thread until the request finishes, via Task.Result.
            var response = restSrv.GetAsync(endpoint).Result;

            return response != null && response.Code == ResponseCode.OK;
        }
    }
}
