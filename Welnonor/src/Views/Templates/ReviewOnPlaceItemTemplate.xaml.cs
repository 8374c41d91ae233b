/*
 * Declares a Xamarin.Forms content view whose layout is defined in XAML, compiled at build time.
 */
namespace Welnonor.Views.Templates
{
    /// <summary>
    /// Represents a review item template.
    /// </summary>
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ReviewOnPlaceItemTemplate : Xamarin.Forms.ContentView
    {
        public ReviewOnPlaceItemTemplate()
        {
            // Builds the child elements declared in the paired XAML; without this call the view
            // has no content.
            this.InitializeComponent();
        }
    }
}
