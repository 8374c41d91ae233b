using Xamarin.Forms;

namespace Welnonor.Controls
{
    /// <summary>
    /// Tabbed page whose tabs can carry a badge text, set on each child page.
    /// </summary>
    public class CustomTabbedPage : TabbedPage
    {
        public static readonly BindableProperty BadgeTextProperty = BindableProperty.CreateAttached("BadgeText", typeof(string), typeof(CustomTabbedPage), default(string));

        public static string GetBadgeText(BindableObject view)
        {
            return (string)view.GetValue(BadgeTextProperty);
        }

        public static void SetBadgeText(BindableObject view, string value)
        {
            view.SetValue(BadgeTextProperty, value);
        }
    }
}
