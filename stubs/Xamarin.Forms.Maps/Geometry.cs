// Stand-in for Xamarin.Forms.Maps (Position, Distance, MapSpan): map coordinates, distances and
// regions, on a spherical earth.
using System;

namespace Xamarin.Forms.Maps
{
    public struct Position
    {
        /// <summary>Latitude is clamped to [-90, 90], longitude wrapped into [-180, 180].</summary>
        public Position(double latitude, double longitude)
        {
            Latitude = Math.Min(Math.Max(latitude, -90), 90);
            Longitude = longitude > 180 || longitude < -180 ? (longitude % 360 + 540) % 360 - 180 : longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public override string ToString() => FormattableString.Invariant($"{Latitude:0.######}, {Longitude:0.######}");
    }

    public struct Distance
    {
        const double MetersPerMile = 1609.344;

        public Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }

        public double Kilometers => Meters / 1000;

        public double Miles => Meters / MetersPerMile;

        public static Distance FromMeters(double meters) => new Distance(meters);

        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000);

        public static Distance FromMiles(double miles) => new Distance(miles * MetersPerMile);
    }

    public sealed class MapSpan
    {
        /// <summary>Kilometres along one degree of latitude (and of longitude at the equator).</summary>
        const double KmPerDegree = 111.32;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = Math.Min(Math.Max(latitudeDegrees, 0), 180);
            LongitudeDegrees = Math.Min(Math.Max(longitudeDegrees, 0), 360);
        }

        public Position Center { get; }

        public double LatitudeDegrees { get; }

        public double LongitudeDegrees { get; }

        /// <summary>Half the smaller side of the region.</summary>
        public Distance Radius
        {
            get
            {
                var latKm = LatitudeDegrees * KmPerDegree;
                var lonKm = LongitudeDegrees * KmPerDegree * Math.Cos(Center.Latitude * Math.PI / 180);
                return Distance.FromKilometers(Math.Min(latKm, lonKm) / 2);
            }
        }

        /// <summary>The region centred on center whose sides are twice radius.</summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            var latDegrees = 2 * radius.Kilometers / KmPerDegree;
            var cos = Math.Max(Math.Cos(center.Latitude * Math.PI / 180), 1e-6);
            return new MapSpan(center, latDegrees, latDegrees / cos);
        }
    }
}
