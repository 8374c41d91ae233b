/*
 * Displays one picture on a page bound to the shared images view model, which receives that
 * picture before the XAML loads.
 */
using Welnonor.Models;
using Welnonor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnonor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImagePage : ContentPage
    {
        protected ImagesViewModel ViewModel => BindingContext as ImagesViewModel;

        public ImagePage(PictureModel picture)
        {
            NavigationPage.SetHasNavigationBar(this, Device.RuntimePlatform != Device.Android);
            BindingContext = App.VmLocator.VmImages;
            // Must follow the BindingContext assignment, since ViewModel is null until the context
            // holds an ImagesViewModel.
            ViewModel.CurrentPicture = picture;
            InitializeComponent();
        }
    }
}
