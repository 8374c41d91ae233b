/*
 * Holds a postal address with coordinates and turns it into short display strings. FullAddress
 * joins the city, the state or province in parentheses, and the country code after a comma,
 * dropping either of the last two when it is null or empty. FormattedLastLocation gives "City,
 * CountryCode" and, for a non-zero distance, appends that distance in metres or kilometres; the
 * FormattedLastLocation property calls it with no distance. Both return an empty string for a null
 * address.
 */
using System;
using Welnonor.Core.Extensions;

namespace Welnonor.Core.Models.Common
{
    public class AddressModel
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string StreetAddress1 { get; set; }

        public string StreetAddress2 { get; set; }

        public string Locality { get; set; }

        public string City { get; set; }

        public string ZipCode { get; set; }

        public string StateOrProvince { get; set; }

        public string CountryCode { get; set; }

        public string CountryName { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double Altitude { get; set; }

        public virtual string FormattedLastLocation
        {
            get
            {
                return AddressExtensions.FormattedLastLocation(this);
            }
        }
    }

    public static class AddressExtensions
    {
        public static string FullAddress(this AddressModel address)
        {
            if (address == null)
                return string.Empty;

            return address.City + (string.IsNullOrEmpty(address.StateOrProvince) ? "" : string.Format(" ({0})", address.StateOrProvince)) + (string.IsNullOrEmpty(address.CountryCode) ? "" : string.Format(", {0}", address.CountryCode));
        }

        public static string FormattedLastLocation(this AddressModel address, decimal distance = 0)
        {
            if (address == null)
                return string.Empty;

            if (distance == 0)
                return string.Format("{0}, {1}", address.City, address.CountryCode);

            decimal val;
            string format;

            // Distances below 1000 are shown whole in metres, so 250 uses "{0:N0} mt", while 1500
            // takes the else branch as 1.5 with "{0:N2} km". Negative distances also go to the
            // kilometre branch.
            if (distance > 0 && distance < 1000)
            {
                val = distance;
                format = "{0:N0} mt";
            }
            else
            {
                val = distance / 1000;
                format = "{0:N2} km";
            }

            // Fmt fills the chosen format with val, and that text goes inside the parentheses.
            return string.Format("{0}, {1} ({2})", address.City, address.CountryCode, format.Fmt(val)).Trim();
        }
    }
}
