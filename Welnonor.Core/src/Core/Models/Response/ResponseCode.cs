/*
 * Application-level result codes: 2000 means success, 3000s are warnings, 4000s are errors, and
 * 4500 means authentication is required.
 */
using Newtonsoft.Json;
using Welnonor.Core.Extensions;

namespace Welnonor.Core.Models.Response
{
    public enum ResponseCode
    {
        OK = 2000,
        WARNING_GENERIC = 3000,
        WARNING_INTERACTION_SHORT_TIME = 3001,
        ERROR_GENERIC = 4000,
        ERROR_AUTHENTICATION_REQUIRED = 4500
    }
}
