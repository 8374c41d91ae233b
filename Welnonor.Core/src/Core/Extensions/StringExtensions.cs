using System;
using System.Text.RegularExpressions;
using Welnonor.Core.Interfaces;
using Welnonor.Core.Resources;
using Xamarin.Forms;

namespace Welnonor.Core.Extensions
{
    /// <summary>
    /// String helpers used across the app: formatting, emptiness, URL encoding, translation and
    /// toasts.
    /// </summary>
    public static class StringExtensions
    {
        static readonly Regex EmailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.IgnoreCase);

        public static string Fmt(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        public static bool IsEmpty(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// Escapes the text for a URL path segment or query value.
        /// </summary>
        public static string Encode(this string value)
        {
            return Uri.EscapeDataString(value);
        }

        public static bool IsValidEmail(this string value)
        {
            return !value.IsEmpty() && EmailRegex.IsMatch(value.Trim());
        }

        /// <summary>
        /// The platform's translate service when there is one, else the core resources; an unknown
        /// key comes back as it is.
        /// </summary>
        public static string Translate(this string resourceKey)
        {
            var translateService = DependencyService.Get<ITranslateService>();
            if (translateService != null)
                return translateService.Translate(resourceKey);
            return StandardResources.ResourceManager.GetString(resourceKey) ?? resourceKey;
        }

        public static void ToToast(this string message, ToastNotificationType type = ToastNotificationType.Info, string title = null)
        {
            DependencyService.Get<IToastNotifier>()?.Notify(type, title ?? string.Empty, message);
        }
    }
}
