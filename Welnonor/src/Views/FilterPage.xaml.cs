/*
 * Builds a full-screen slide-over menu, 600 units tall, that slides in from top to bottom once its
 * XAML content is loaded.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnonor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterPage : SlideOverKit.SlideMenuView
    {
        public FilterPage()
        {
            InitializeComponent();

            HeightRequest = 600;
            IsFullScreen = true;
            MenuOrientations = SlideOverKit.MenuOrientation.TopToBottom;
        }
    }
}
