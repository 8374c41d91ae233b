/*
 * Holds fixed settings read across the app: web service endpoints, the client credentials and live
 * flag, form validation minimums, timeouts and intervals, geolocation tuning, a default city and
 * map position, animation and icon defaults, and thumbnail sizes. WebServiceBaseUrl chooses the
 * base address each time it is read, and the endpoint properties are built from it, so an
 * environment override reaches all of them.
 */
namespace Welnonor.Configuration
{
    public class AppConfiguration
    {
        public const string AppCopyright = "Contoso Media";
        public const string AppAuthor = "Northwind Studio";

        public const string ClientId = "YOUR_CLIENT_ID";
        public const string ClientSecret = "YOUR_CLIENT_SECRET";
        public const bool LiveMode = true;

        /// <summary>
        /// Resolved on every read rather than cached: a non-empty WELNONOR_API_URL wins, otherwise
        /// LiveMode picks the live or test constant, so a changed variable takes effect on the next
        /// access.
        /// </summary>
        public static string WebServiceBaseUrl
        {
            get
            {
                // WELNONOR_API_URL, when set, points the app at another server, such as a stand-in
                // on this machine.
                var url = System.Environment.GetEnvironmentVariable("WELNONOR_API_URL");
                if (!string.IsNullOrEmpty(url))
                    return url;

                if (LiveMode)
                    return WebServicesLiveBaseUrl;
                else
                    return WebServicesTestBaseUrl;
            }
        }
        
        private const string WebServicesLiveBaseUrl = "https://api-host.example/api/";
        private const string WebServicesTestBaseUrl = "http://192.168.1.113:8088/api/";
        
        /// <summary>
        /// The base address is passed to string.Format as the format string with an empty argument;
        /// with no {0} in it, the result is the base address unchanged.
        /// </summary>
        public static string TermsAndConditionsUrl  { get { return string.Format(WebServiceBaseUrl, ""); } }

        /// <summary>
        /// Endpoints are joined by plain concatenation, which relies on the base address ending in
        /// a slash; an override without one would fuse "token" onto the last path segment.
        /// </summary>
        public static string AccessTokenUri { get { return WebServiceBaseUrl + "token"; } }

        /// <summary>
        /// The {0} placeholder is left in the returned text and must be filled with string.Format
        /// before the address is used.
        /// </summary>
        public static string DeleteRefreshTokenUri { get { return WebServiceBaseUrl + "auth/deleterefreshtoken/{0}"; } }

        // Validation rules
        public const int MinFirstNameLenght = 3; 
        public const int MinLastNameLenght = 3;
        public const int MinPasswordLenght = 8;

        public const int ServerTimeout = 10000;
        
        public const int AccountKeepOnlineIntervall = 60000;

        public const int GeolocationTimeout = 10000;
        public const int GeolocationListeningMinTime = 600000;  
        public const int GeolocationListeningMinDistance = 200; // meters
        public const int GeolocationDesiredAccuracy = 100;
        public const int GeolocationAltitudeAccuracy = 0;

        public const int RangeOfExistingAsset = 1000; // meters
        public const int MinimunDistanceForRegisterToAsset = 1000; // meters

        public const string DefaultCityName = "Castro dei Volsci";

        public const double DefaultLatitude = 41.5085797;
        public const double DefaultLongitude = 13.3895637;
        public const double DefaultAltitude = 0;
        
        public const int AnimationSpeed = 250;

        public const string DefaultIconColor = "black";
        public const int DefaultIconSizeDp = 24;

        public const int ImageThumbWidthLarge = 120;
        public const int ImageThumbHeightLarge = 120;

        public const int ImageThumbWidthMedium = 80;
        public const int ImageThumbHeightMedium = 80;

        public const int ImageThumbWidthSmall = 60;
        public const int ImageThumbHeightSmall = 60;

        public const int ImageThumbWidthMicro = 36;
        public const int ImageThumbHeightMicro = 36;

    }

}
