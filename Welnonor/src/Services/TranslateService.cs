using System.Globalization;
using System.Threading;
using Welnonor.Core.Interfaces;
using Welnonor.Core.Resources;
using Welnonor.Resources;
using Xamarin.Forms;

[assembly: Dependency(typeof(Welnonor.Services.TranslateService))]
namespace Welnonor.Services
{
    /// <summary>
    /// Looks a key up in the app's resources, then in the core's; a key that neither has comes back
    /// as it is.
    /// </summary>
    public class TranslateService : ITranslateService
    {
        public CultureInfo GetCurrentCultureInfo()
        {
            return CultureInfo.CurrentUICulture;
        }

        public void SetLocale(CultureInfo ci)
        {
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
        }

        public string Translate(string resourceKey)
        {
            var ci = GetCurrentCultureInfo();
            return AppResources.ResourceManager.GetString(resourceKey, ci)
                ?? StandardResources.ResourceManager.GetString(resourceKey, ci)
                ?? resourceKey;
        }
    }
}
