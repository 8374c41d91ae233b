// Stand-in for Plugin.Geolocator (CrossGeolocator, IGeolocator, Position): the device's GPS. The
// position starts at WELNONOR_GPS_LAT / WELNONOR_GPS_LON when set, else the app's default place;
// the host moves the device with SetPosition.
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double Altitude { get; set; }
    }

    public class PositionEventArgs : EventArgs
    {
        public PositionEventArgs(Position position)
        {
            Position = position;
        }

        public Position Position { get; }
    }

    public interface IGeolocator
    {
        /// <summary>Wanted accuracy in metres.</summary>
        double DesiredAccuracy { get; set; }

        bool IsGeolocationAvailable { get; }

        bool IsGeolocationEnabled { get; }

        bool IsListening { get; }

        Task<Position> GetPositionAsync(int timeoutMilliseconds = Timeout.Infinite, CancellationToken? token = null, bool includeHeading = false);

        Task<bool> StartListeningAsync(int minTime, double minDistance, bool includeHeading = false);

        Task<bool> StopListeningAsync();

        event EventHandler<PositionEventArgs> PositionChanged;
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        static readonly Lazy<GeolocatorImplementation> _current = new Lazy<GeolocatorImplementation>(() => new GeolocatorImplementation());

        public static IGeolocator Current => _current.Value;
    }

    public class GeolocatorImplementation : IGeolocator
    {
        const double DefaultLatitude = 41.5085797;
        const double DefaultLongitude = 13.3895637;

        double _latitude = ReadCoordinate("WELNONOR_GPS_LAT", DefaultLatitude);
        double _longitude = ReadCoordinate("WELNONOR_GPS_LON", DefaultLongitude);

        static double ReadCoordinate(string variable, double fallback)
        {
            return double.TryParse(Environment.GetEnvironmentVariable(variable), NumberStyles.Float, CultureInfo.InvariantCulture, out var value)
                ? value : fallback;
        }

        public double DesiredAccuracy { get; set; } = 100;

        /// <summary>
        /// Always true here, where the plugin reports the device's hardware and its location
        /// settings.
        /// </summary>
        public bool IsGeolocationAvailable => true;

        public bool IsGeolocationEnabled => true;

        public bool IsListening { get; private set; }

        public event EventHandler<PositionEventArgs> PositionChanged;

        Position Current => new Position { Latitude = _latitude, Longitude = _longitude };

        /// <summary>
        /// Returns the held position at once and ignores the timeout, token and heading flag,
        /// unlike the plugin, which waits for a fix and can time out or be cancelled.
        /// </summary>
        public Task<Position> GetPositionAsync(int timeoutMilliseconds = Timeout.Infinite, CancellationToken? token = null, bool includeHeading = false)
        {
            return Task.FromResult(Current);
        }

        /// <summary>
        /// minTime and minDistance are ignored; positions arrive only through SetPosition.
        /// </summary>
        public Task<bool> StartListeningAsync(int minTime, double minDistance, bool includeHeading = false)
        {
            IsListening = true;
            return Task.FromResult(true);
        }

        public Task<bool> StopListeningAsync()
        {
            IsListening = false;
            return Task.FromResult(true);
        }

        /// <summary>Moves the device; raises PositionChanged while listening.</summary>
        public void SetPosition(double latitude, double longitude)
        {
            _latitude = latitude;
            _longitude = longitude;
            if (IsListening)
                PositionChanged?.Invoke(this, new PositionEventArgs(Current));
        }
    }
}
