/*
 * String keys naming messages such as alerts, questions, exceptions and authentication or
 * registration events, kept in one place so code that sends and code that handles a message use
 * the same text.
 */
namespace Welnonor.Core.Constants
{
    public class DefaultMessagesKey
	{
        public static readonly string ExceptionOccurred = "ExceptionOccurred";
        public static readonly string DisplayAlert = "DisplayAlert";
        public static readonly string DisplayQuestion = "DisplayQuestion";
        public static readonly string DisplayChoise = "DisplayChoise";
        public static readonly string AccountAuthenticationRequired = "AccountAuthenticationRequired";

        public static readonly string AccountRegistrationError = "AccountRegistrationError";
        #region CONFIGURACAO

        /// <summary>
        /// Key for a change to the geolocation setting.
        /// </summary>
        public static readonly string ChangedEnableGeolocalization = "ChangedEnableGeolocalization";

        #endregion
    }
}
