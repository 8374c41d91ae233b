/*
 * Shows an image album for a source object passed to the constructor: the page binds to the images
 * view model from App.VmLocator, points it at that source and clears old pictures, then loads data
 * on the first appearance only.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
// ReSharper disable InconsistentNaming

namespace Welnonor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImagesAlbumPage : ContentPage
    {
        bool _hasInitialized;

        /// <summary>
        /// Null if BindingContext is not an ImagesViewModel.
        /// </summary>
        protected ViewModels.ImagesViewModel ViewModel => BindingContext as ViewModels.ImagesViewModel;

        public ImagesAlbumPage(object entitySource)
        {
            BindingContext = App.VmLocator.VmImages;
            ViewModel.EntitySource = entitySource;
            // Removes pictures already held by the view model so they are not shown before this
            // page's load finishes.
            ViewModel.Pictures?.Clear();

            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // OnAppearing can run again, such as when returning to this page, so the flag limits
            // loading to the first appearance.
            if (!_hasInitialized)
            {
                _hasInitialized = true;
                await ViewModel.LoadDataAsync();
            }
        }
    }
}
