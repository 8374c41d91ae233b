using System.Globalization;

namespace Welnonor.Core.Interfaces
{
	/// <summary>
	/// Translation interface.
	/// </summary>
    public interface ITranslateService
    {
        /// <summary>
        /// Current culture, and changes to it, used for translated resource lookup.
        /// </summary>
        CultureInfo GetCurrentCultureInfo();
		void SetLocale(CultureInfo ci);

        /// <summary>
        /// Translate the specified resource key.
        /// </summary>
        /// <param name="resourceKey">Resource key.</param>
        string Translate(string resourceKey);
    }
}
