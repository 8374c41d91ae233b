/*
 * Shows one place's details through the locator's place view model. The constructor assigns the
 * place, clears old pictures and reviews, and wires the item templates and map. Details load on
 * the first appearance, and tapping an image runs the album command.
 */
namespace Welnonor.Views
{
    using Welnonor.Models;
    using Welnonor.ViewModels;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Syncfusion.ListView.XForms;
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlaceDetailsPage
    {
        #region Fields

        /// <summary>
        /// Set before the await so later appearances of the page do not start a second load.
        /// </summary>
        bool _hasInitialized;

        #endregion


        #region Properties

        protected PlaceViewModel ViewModel => BindingContext as PlaceViewModel;

        #endregion


        #region Constructors

        public PlaceDetailsPage(AssetModel place)
        {
            BindingContext = App.VmLocator.VmPlace;
            ViewModel.Place = place;

            // The view model comes from the locator and may still hold entries, so they are
            // cleared; lists that are null are skipped.
            ViewModel.Pictures?.Clear();
            ViewModel.Reviews?.Clear();

            InitializeComponent();

            // The item templates live in PlaceDetailsPage.ItemTemplates.xaml.cs as private properties.
            listViewImages.ItemTemplate = ImageItemTemplate;
            listViewReviews.ItemTemplate = ReviewItemTemplate;

            // Must come after InitializeComponent, which creates MapView.
            ViewModel.MapView = MapView;
        }

        #endregion


        #region Overriden Methods

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (!_hasInitialized)
            {
                _hasInitialized = true;

                await ViewModel.LoadPlaceDetailsAsync();
            }
        }

        #endregion


        #region Event Handlers

        void ListViewImages_OnItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            ViewModel.ViewAlbumCommand.Execute(null);
        }

        #endregion
    }
}
