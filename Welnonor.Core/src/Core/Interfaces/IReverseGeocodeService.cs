/*
 * Looks up an address for a latitude and longitude pair, asynchronously.
 */
using System.Threading.Tasks;
using Welnonor.Core.Models.Common;

namespace Welnonor.Core.Interfaces
{
	public interface IReverseGeocodeService
    {
		Task<AddressModel> GetAddressForLocationAsync (double latitude, double longitude);
    }
}
