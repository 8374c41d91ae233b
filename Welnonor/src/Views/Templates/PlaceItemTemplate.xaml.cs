/*
 * Code-behind for a reusable view whose layout is defined in XAML that is compiled at build time.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnonor.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlaceItemTemplate : ContentView
    {
        public PlaceItemTemplate()
        {
            // Builds the child elements declared in XAML; named elements stay unset until this
            // call.
            InitializeComponent();
        }
    }
}
