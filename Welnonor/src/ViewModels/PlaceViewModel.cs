/*
 * Drives the place screens: a list of places found around the device location, a detail view with
 * pictures, reviews and a map pin, an add/edit form, and a people list for one place. Most
 * commands create a CatalogServices, MediaServices or AccountServices client for each call from
 * App.ServerConfiguration and the current access token, await it, then either replace a bound
 * ObservableCollection or set a flag, and report the outcome as a translated toast. Place is the
 * shared state that the detail, review, rating, photo and save paths read, so it must be assigned
 * before they run. LoadPlaceDetailsAsync fills the favorite, owner, editor and registration flags
 * that gate editing, reviewing and rating. Results from other pages arrive through
 * MessagingService (category picks, saved places, location changes, added or deleted media) and
 * are handled in SubscribeToMessages, which the constructor runs.
 */
namespace Welnonor.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;
    using Configuration;
    using Controls;
    using Core.Constants;
    using Core.Extensions;
    using Core.Interfaces;
    using Core.Models.Response;
    using Core.Services;
    using Extensions;
    using GalaSoft.MvvmLight.Command;
    using Helpers;
    using Models;
    using Plugin.Geolocator;
    using Plugin.Geolocator.Abstractions;
    using Plugin.Media;
    using Plugin.Media.Abstractions;
    using Services;
    using Services.Messages;
    using SlideOverKit;
    using Syncfusion.ListView.XForms;
    using Views;
    using Xamarin.Forms;
    using Xamarin.Forms.Maps;
    using ItemTappedEventArgs = Syncfusion.ListView.XForms.ItemTappedEventArgs;
    using Position = Xamarin.Forms.Maps.Position;

    /// <summary>
    /// Each command is created on its first get and cached in its backing field, so every binding
    /// and every RaiseCanExecuteChanged call inside a command reaches the same instance.
    /// </summary>
    public class PlaceViewModel : ViewModels.Base.BaseViewModel
    {
        /// <summary>
        /// Upper bound passed to GetPicturesAsync, so the detail view's gallery asks for at most 5
        /// pictures.
        /// </summary>
        private const int NoMaxPicturesOfGallery = 5;

        #region Fields

        /// <summary>
        /// The place being shown, rated or edited; the detail, review, photo, rating and save paths
        /// dereference it without a null check, so it must be assigned first.
        /// </summary>
        private AssetModel _place;
        /// <summary>
        /// Search results; LoadPlacesAsync swaps in a new collection rather than editing this one.
        /// </summary>
        private ObservableCollection<AssetModel> _places;

        private string _searchQuery;

        /// <summary>
        /// Null until LoadPicturesAsync runs; the MediaAdded and MediaDeleted handlers use ?. so
        /// messages arriving earlier are dropped.
        /// </summary>
        private ObservableCollection<PictureModel> _pictures;
        /// <summary>
        /// Null until LoadReviewsAsync runs; a review submitted before then is saved but not
        /// inserted into the list.
        /// </summary>
        private ObservableCollection<PostModel> _reviews;
        private ObservableCollection<AccountProfileModel> _people;
        private ObservableCollection<AssetFeatureRatingModel> _featuresRating;

        private bool _isFavorite;
        private bool _isOwner;
        private bool _isEditor;
        /// <summary>
        /// Set from the registration interaction count or from a successful check-in; it gates
        /// ShowReviewEditorCommand and RatingCommand.
        /// </summary>
        private bool _isRegisteredHere;

        /// <summary>
        /// Holds at most the single pin built by LocalizeAssetOnMap.
        /// </summary>
        private List<CustomPin> _customPins;

        private bool _showReviewEditor;
        private string _review;
        /// <summary>
        /// Compared against "board" and "whoIsHere" in LoadPeopleOnPlaceAsync to choose which
        /// people query runs.
        /// </summary>
        private string _viewtype;
        private string _searchPeopleQuery;

        #endregion

        #region Commands

        private RelayCommand _searchCommand;
        private RelayCommand _refreshCommand;
        private RelayCommand _setAsFavoriteCommand;
        private RelayCommand _setAsRegisteredCommand;
        private RelayCommand _ratingCommand;
        private RelayCommand _submitRatingAssetCommand;
        private RelayCommand _showReviewEditorCommand;
        private RelayCommand _submitReviewCommand;
        private RelayCommand<string> _showPeopleOnPlaceCommand;
        private RelayCommand _pickOrTakePhotoCommand;
        private RelayCommand _selectMainPlaceCategoryCommand;
        private RelayCommand _selectSecondaryPlaceCategoryCommand;

        private RelayCommand<object> _viewAlbumCommand;
        private RelayCommand<object> _viewAccountProfileCommand;
        private RelayCommand<PostModel> _viewReviewAuthorCommand;
        private RelayCommand<AssetModel> _viewPlaceDetailsCommand;

        private RelayCommand _savePlaceCommand;
        private RelayCommand _editPlaceCommand;
        private RelayCommand _searchPeopleCommand;
        private RelayCommand _showPlaceFilterCommand;

        #endregion

        #region Properties

        /// <summary>
        /// Assigned from outside; SavePlace reads its visible region and LocalizeAssetOnMap moves
        /// it, so both throw NullReferenceException while it is null.
        /// </summary>
        public ExtendedMapView MapView { get; set; }

        public ObservableCollection<AssetModel> Places
        {
            // Created on first read so list bindings never see null, even before the first search.
            get { return _places ?? (_places = new ObservableCollection<AssetModel>()); }
            set { Set(ref _places, value); }
        }

        public string SearchQuery
        {
            get { return _searchQuery; }
            set { Set(ref _searchQuery, value); }
        }

        public AssetModel Place
        {
            get { return _place; }
            // Not Set: AssetModel.Equals compares only AssetGuid, so a new or reloaded place would be skipped
            set { _place = value; RaisePropertyChanged(() => Place); }
        }

        public ObservableCollection<PictureModel> Pictures
        {
            get { return _pictures; }
            set { Set(ref _pictures, value); }
        }

        public ObservableCollection<PostModel> Reviews
        {
            get { return _reviews; }
            set { Set(ref _reviews, value); }
        }

        public ObservableCollection<AccountProfileModel> People
        {
            get { return _people; }
            set { Set(ref _people, value); }
        }

        public ObservableCollection<AssetFeatureRatingModel> FeaturesRating
        {
            get { return _featuresRating; }
            set { Set(ref _featuresRating, value); }
        }

        public List<CustomPin> CustomPins
        {
            get { return _customPins; }
            set { Set(ref _customPins, value); }
        }

        public bool IsFavorite
        {
            get { return _isFavorite; }
            set { Set(ref _isFavorite, value); }
        }

        public bool IsOwner
        {
            get { return _isOwner; }
            set { Set(ref _isOwner, value); }
        }

        public bool IsEditor
        {
            get { return _isEditor; }
            set { Set(ref _isEditor, value); }
        }

        public bool IsRegistredHere
        {
            get { return _isRegisteredHere; }
            set { Set(ref _isRegisteredHere, value); }
        }

        public bool ShowReviewEditor
        {
            get { return _showReviewEditor; }
            set { Set(ref _showReviewEditor, value); }
        }

        public string Review
        {
            get { return _review; }
            set
            {
                Set(ref _review, value);

                // SubmitReviewCommand's CanExecute depends on whether this text is empty, so each
                // change re-evaluates it and the submit button follows the text.
                SubmitReviewCommand.RaiseCanExecuteChanged();
            }
        }

        public string SearchPeopleQuery
        {
            get { return _searchPeopleQuery; }
            set { Set(ref _searchPeopleQuery, value); }
        }

        public string ViewType
        {
            get { return _viewtype; }
            set { Set(ref _viewtype, value); }
        }

        /// <summary>
        /// Computed from Place with no backing field, so nothing raises its change automatically;
        /// the category message handlers raise it by hand after changing Place. Reading it while
        /// Place is null throws.
        /// </summary>
        public bool IsMainPlaceCategorySelected
        {
            get { return Place.MainCategory != null; }
        }

        public bool IsSecondaryPlaceCategorySelected
        {
            get { return Place.SecondaryCategory != null; }
        }

        #endregion

        #region Actions

        public RelayCommand ShowPlaceFilterCommand
        {
            get
            {
                return _showPlaceFilterCommand ?? (_showPlaceFilterCommand = new RelayCommand(() =>
                {
                }, () => true));
            }
        }

        public RelayCommand SelectMainPlaceCategoryCommand
        {
            get
            {
                return _selectMainPlaceCategoryCommand ?? (_selectMainPlaceCategoryCommand = new RelayCommand(() =>
                {
                    // Passes 0 as the parent category id, whereas the secondary command passes the
                    // main category's Id.
                    _navigationService.NavigateTo("CategoryListPage", 0);
                }, () => true));
            }
        }

        public RelayCommand SelectSecondaryPlaceCategoryCommand
        {
            get
            {
                return _selectSecondaryPlaceCategoryCommand ?? (_selectSecondaryPlaceCategoryCommand = new RelayCommand(() =>
                {
                    // Secondary categories are requested under the chosen main category's Id, so
                    // without a main category the user gets a toast instead of navigation.
                    if (Place.MainCategory == null)
                    {
                        "SelectFirstMainCategory".Translate().ToToast();
                        return;
                    }

                    _navigationService.NavigateTo("CategoryListPage", Place.MainCategory.Id);
                }, () => true));
            }
        }

        public RelayCommand SearchCommand
        {
            get
            {
                // Runs the same search as RefreshCommand; both read SearchQuery and the current
                // location at the moment they execute.
                return _searchCommand ?? (_searchCommand = new RelayCommand(async () =>
                {
                    await LoadPlacesAsync();
                }, () => true));
            }
        }

        public RelayCommand RefreshCommand
        {
            get
            {
                return _refreshCommand ?? (_refreshCommand = new RelayCommand(async () =>
                {
                    await LoadPlacesAsync();
                }, () => true));
            }
        }

        public RelayCommand ShowReviewEditorCommand
        {
            get
            {
                return _showReviewEditorCommand ?? (_showReviewEditorCommand = new RelayCommand(() =>
                {
                    // Only a user who has checked in here (IsRegistredHere) may review the place;
                    // see SetAsRegisteredCommand.
                    if (!IsRegistredHere)
                    {
                        "YouCanNotReviewAsset".Translate().ToToast();
                        return;
                    }

                    // The draft is cleared on every toggle, so closing and reopening the editor
                    // discards typed text.
                    Review = string.Empty;
                    ShowReviewEditor = !ShowReviewEditor;
                }, () => true));
            }
        }

        public RelayCommand SubmitReviewCommand
        {
            get
            {
                return _submitReviewCommand ?? (_submitReviewCommand = new RelayCommand(async () =>
                {
                    if (!Review.IsEmpty())
                    {
                        // Body is passed through Encode before sending, and the review is tied to
                        // the current place and the signed-in account.
                        var review = new PostModel
                        {
                            Body = Review.Encode(),
                            AssetGuid = Place.AssetGuid,
                            AccountGuid = App.Current.CurrentAccount.AccountGuid
                        };

                        var catalogService = new CatalogServices(App.ServerConfiguration, App.Current.AccessToken);
                        var response = await catalogService.AddAssetReviewAsync(review);
                        // A null or non-OK response shows nothing and leaves the editor open with
                        // its text, so the user can submit again.
                        if (response != null && response.Code == ResponseCode.OK)
                        {
                            var reviewInserted = response.DeserializeTo<PostModel>();

                            // The server's copy of the review goes to the top of the list; if
                            // Reviews has not been loaded yet, the insert is skipped.
                            Reviews?.Insert(0, reviewInserted);

                            ShowReviewEditor = false;

                            // The locally held account counter is bumped and
                            // ChangedCurrentAccountProfile is sent so subscribers to that key
                            // learn of the change without a reload.
                            App.Current.CurrentAccount.NoReviews++;

                            MessagingService.Current.SendMessage(AppMessagesKey.ChangedCurrentAccountProfile);

                            "ReviewInsertWithSuccess".Translate().ToToast();
                        }
                    }
                    else
                    {
                        "InsertReview".Translate().ToToast();
                    }

                }, () => !Review.IsEmpty()));
            }
        }

        public RelayCommand SetAsFavoriteCommand
        {
            get
            {
                return _setAsFavoriteCommand ?? (_setAsFavoriteCommand = new RelayCommand(async () =>
                {
                    // IsBusy plus RaiseCanExecuteChanged disables the command while the request is
                    // pending, so a second tap cannot send the relationship twice.
                    IsBusy = true;
                    SetAsFavoriteCommand.RaiseCanExecuteChanged();

                    var catalogService = new CatalogServices(App.ServerConfiguration, App.Current.AccessToken);

                    // The command only adds the favorite relationship. When IsFavorite is already
                    // true it just reports that; a false response from the server shows nothing
                    // and leaves IsFavorite false.
                    if (!IsFavorite)
                    {
                        var response = await catalogService.SetAccountAssetRelationshipAsync(Place.AssetGuid, App.Current.CurrentAccount.AccountGuid, AccountEntityRelationshipType.Favorite);
                        if (response)
                        {
                            App.Current.CurrentAccount.NoFavoriteAssets++;

                            MessagingService.Current.SendMessage(AppMessagesKey.ChangedCurrentAccountProfile);

                            "AssetIsNowYourFavorite".Translate().Fmt(Place.Name).ToToast();

                            IsFavorite = true;
                        }
                    }
                    else
                    {
                        "AssetIsAlreadyYourFavorite".Translate().Fmt(Place.Name).ToToast();
                    }

                    IsBusy = false;

                    SetAsFavoriteCommand.RaiseCanExecuteChanged();

                }, () => !IsBusy));
            }
        }

        public RelayCommand SetAsRegisteredCommand
        {
            get
            {
                return _setAsRegisteredCommand ?? (_setAsRegisteredCommand = new RelayCommand(async () =>
                {
                    // Each exit below resets IsBusy and raises CanExecuteChanged, so the button is
                    // re-enabled on all three return paths.
                    IsBusy = true;
                    SetAsRegisteredCommand.RaiseCanExecuteChanged();

                    // Without a known location the distance cannot be checked, so the check-in is
                    // refused.
                    if (App.Current.CurrentLocation == null)
                    {
                        "GeolalizationIsNotAvailable".Translate().ToToast();
                        IsBusy = false;
                        SetAsRegisteredCommand.RaiseCanExecuteChanged();
                        return;
                    }

                    var catalogService = new CatalogServices(App.ServerConfiguration, App.Current.AccessToken);

                    // The check-in is refused when the server reports the place is more than
                    // MinimunDistanceForRegisterToAsset metres away.
                    var distance = await catalogService.GetAssetDisanceAsync(Place.AssetGuid, (decimal)App.Current.CurrentLocation.Latitude, (decimal)App.Current.CurrentLocation.Longitude);
                    if (distance > AppConfiguration.MinimunDistanceForRegisterToAsset)
                    {
                        "AreYouNotNearAsset".Translate().Fmt(Place.Name).ToToast();

                        IsBusy = false;

                        SetAsRegisteredCommand.RaiseCanExecuteChanged();

                        return;
                    }

                    var response = await catalogService.SetAccountAssetInteractionAsync(Place.AssetGuid, App.Current.CurrentAccount.AccountGuid, AccountEntityInteractionType.Registration);
                    // Only these two codes are handled. Any other code, or no reply, leaves
                    // IsRegistredHere unchanged and shows no message.
                    switch (response?.Code)
                    {
                        case ResponseCode.OK:
                            {
                                "YouAreRegisteredAtAsset".Translate().Fmt(Place.Name).ToToast();

                                IsRegistredHere = true;
                            }
                            break;
                        // A recent earlier check-in still counts as registered, so both codes
                        // unlock reviewing and rating.
                        case ResponseCode.WARNING_INTERACTION_SHORT_TIME:
                            {
                                "YouHaveBeenHereSomeTimeAgo".Translate().Fmt(Place.Name).ToToast();

                                IsRegistredHere = true;
                            }
                            break;
                    }

                    IsBusy = false;

                    SetAsRegisteredCommand.RaiseCanExecuteChanged();

                }, () => !IsBusy));
            }
        }

        public RelayCommand<string> ShowPeopleOnPlaceCommand
        {
            get
            {
                return _showPeopleOnPlaceCommand ?? (_showPeopleOnPlaceCommand = new RelayCommand<string>(viewType =>
                {
                    // The viewType argument from the binding is handed to PlacePeoplePage
                    // unchanged, together with the current Place.
                    var page = new PlacePeoplePage(Place, viewType);

                    _navigationService.NavigateTo(page);
                }, viewType => true));
            }
        }

        public RelayCommand RatingCommand
        {
            get
            {
                return _ratingCommand ?? (_ratingCommand = new RelayCommand(() =>
                {
                    if (!IsRegistredHere)
                    {
                        "YouCanNotRateAsset".Translate().ToToast();
                        return;
                    }

                    // IsBusy is set and cleared within this one synchronous block around the
                    // navigation call.
                    IsBusy = true;

                    // The current Place is passed as the rating page's parameter.
                    _navigationService.NavigateTo("PlaceRatingPage", Place);

                    IsBusy = false;

                    // The rating page bound its Rate button while busy.
                    SubmitRatingAssetCommand.RaiseCanExecuteChanged();

                }, () => !IsBusy));
            }
        }

        public RelayCommand SubmitRatingAssetCommand
        {
            get
            {
                // Shows a thank-you toast and navigates back; this command makes no service call.
                return _submitRatingAssetCommand ?? (_submitRatingAssetCommand = new RelayCommand(() =>
                {
                    IsBusy = true;

                    "ThanksForYourVote".Translate().ToToast();

                    IsBusy = false;

                    _navigationService.GoBack();

                }, () => !IsBusy));
            }
        }

        public RelayCommand PickOrTakePhotoCommand
        {
            get
            {
                return _pickOrTakePhotoCommand ?? (_pickOrTakePhotoCommand = new RelayCommand(async () =>
                {
                    // PickOrTakePhoto comes from the base view model; a null result skips the
                    // upload and shows nothing.
                    var media = await PickOrTakePhoto();
                    if (media != null)
                    {
                        // The HUD stays up during the upload and is disposed in finally, so it
                        // closes even if the upload throws.
                        HUD hud = new HUD("Saving".Translate());
                        try
                        {
                            var mediaServices = new MediaServices(App.ServerConfiguration, App.Current.AccessToken);
                            // The uploaded media is linked to both the signed-in account and the
                            // current place.
                            var response = await mediaServices.UploadMediaAsync(media, App.Current.CurrentAccount.AccountGuid, Place.AssetGuid);
                            if (response != null && response.Code == ResponseCode.OK)
                            {
                                var picture = response.DeserializeTo<PictureModel>();

                                // This class's own MediaAdded subscription inserts the picture at
                                // the head of Pictures, so the gallery updates without a reload.
                                MessagingService.Current.SendMessage(AppMessagesKey.MediaAdded, picture);

                                App.Current.CurrentAccount.NoPhotos++;

                                MessagingService.Current.SendMessage(AppMessagesKey.ChangedCurrentAccountProfile);

                                "Saved".Translate().ToToast();
                            }
                            else
                            {
                                // Failures are shown through a DisplayAlert message; with a null
                                // response the alert's Message is null.
                                MessagingService.Current.SendMessage(DefaultMessagesKey.DisplayAlert, new MessagingServiceAlert
                                {
                                    Title = "_error_".Translate(),
                                    Message = response?.Message,
                                    Cancel = "Ok".Translate()
                                });
                            }
                        }
                        finally
                        {
                            hud?.Dispose();
                        }
                    }

                }, () => true));
            }
        }

        public RelayCommand<object> ViewAlbumCommand
        {
            get
            {
                return _viewAlbumCommand ?? (_viewAlbumCommand = new RelayCommand<object>(sender =>
                {
                    // The command parameter is ignored; the album always belongs to the current
                    // Place.
                    var page = new ImagesAlbumPage(Place);

                    _navigationService.NavigateTo(page);

                }, sender => true));
            }
        }

        public RelayCommand<PostModel> ViewReviewAuthorCommand
        {
            get
            {
                return _viewReviewAuthorCommand ?? (_viewReviewAuthorCommand = new RelayCommand<PostModel>(review =>
                {
                    if (review == null)
                        return;

                    // The review's Account object is the profile page's parameter; a null review
                    // does nothing.
                    _navigationService.NavigateTo("ProfilePage", review.Account);

                }, review => true));
            }
        }

        public RelayCommand<object> ViewAccountProfileCommand
        {
            get
            {
                return _viewAccountProfileCommand ?? (_viewAccountProfileCommand = new RelayCommand<object>(sender =>
                {
                    // The parameter must be Syncfusion ItemTappedEventArgs from the list view's
                    // tap event; any other type throws InvalidCastException here, while a tapped
                    // item that is not an AccountProfileModel is ignored.
                    var e = (ItemTappedEventArgs)sender;

                    var account = e.ItemData as AccountProfileModel;
                    if (account == null)
                        return;

                    _navigationService.NavigateTo("ProfilePage", account);

                }, sender => true));
            }
        }

        public RelayCommand SearchPeopleCommand
        {
            get
            {
                return _searchPeopleCommand ?? (_searchPeopleCommand = new RelayCommand(async () =>
                {
                    await LoadPeopleOnPlaceAsync();

                }, () => true));
            }
        }

        public RelayCommand<AssetModel> ViewPlaceDetailsCommand
        {
            get
            {
                return _viewPlaceDetailsCommand ?? (_viewPlaceDetailsCommand = new RelayCommand<AssetModel>(place =>
                {
                    if (place == null)
                        return;

                    // The tapped place itself, not the current Place, is passed to the details
                    // page; a null place does nothing.
                    _navigationService.NavigateTo("PlaceDetailsPage", place);

                }, place => true));
            }
        }

        public RelayCommand SavePlaceCommand
        {
            get
            {
                return _savePlaceCommand ?? (_savePlaceCommand = new RelayCommand(async () =>
                {
                    await SavePlace();

                }, () => true));
            }
        }

        public RelayCommand EditPlaceCommand
        {
            get
            {
                return _editPlaceCommand ?? (_editPlaceCommand = new RelayCommand(() =>
                {
                    // CanExecute lets only owners and editors edit; LoadPlaceDetailsAsync raises
                    // CanExecuteChanged once it has set these flags.
                    _navigationService.NavigateTo("PlaceAddEditPage", Place);
                }, () => IsOwner || IsEditor));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Validates, checks new places for duplicates, reverse-geocodes the map's visible centre
        /// into the address, saves, then notifies and navigates back. The stored position therefore
        /// comes from where the map is panned, not from the previous address or the device
        /// location.
        /// </summary>
        public async Task SavePlace()
        {
            if (ValidateModel())
            {
                var catalogService = new CatalogServices(App.ServerConfiguration, App.Current.AccessToken);

                // Only new places (Id <= 0) are checked for duplicates within RangeOfExistingAsset. Edits skip the
                // check so a place is not flagged as a duplicate of itself.
                if (Place.Id <= 0)
                {
                    var exists = await catalogService.ExistsAssetAsync(Place, AppConfiguration.RangeOfExistingAsset);
                    if (exists)
                    {
                        "AssetAlreadyExists".Translate().ToToast();
                        return;
                    }
                }

                // Throws if MapView is null; the visible region's centre becomes the place's
                // position.
                var mapCenter = MapView.VisibleRegion.Center;

                var address = await DependencyService.Get<IReverseGeocodeService>().GetAddressForLocationAsync(mapCenter.Latitude, mapCenter.Longitude);
                // When reverse geocoding finds nothing, a minimal address keeps the coordinates,
                // with a translated placeholder city and altitude 0.
                if (address == null)
                {
                    address = new Core.Models.Common.AddressModel
                    {
                        City = "Unknow".Translate(),
                        Latitude = mapCenter.Latitude,
                        Longitude = mapCenter.Longitude,
                        Altitude = 0.0
                    };
                }

                // The previous address Id is carried onto the new address object, so the save
                // keeps the same address Id; for example, an old Address.Id of 42 stays 42, and a
                // place without an address gets 0.
                var addressId = Place.Address?.Id;
                Place.Address = address;
                Place.Address.Id = addressId ?? 0;

                var response = await catalogService.SaveAssetAsync(Place);
                // SaveAssetAsync yields a bool; on false the user stays on the page with the edits
                // intact.
                if (response)
                {
                    "AssetSaved".Translate().ToToast();
                    // AssetSaved makes each subscribed PlaceViewModel reload its place list, as
                    // set up in SubscribeToMessages.
                    MessagingService.Current.SendMessage(AppMessagesKey.AssetSaved);

                    RaisePropertyChanged(() => Place);

                    _navigationService.NavigateBackAsync();
                }
                else
                {
                    "AssetNotSaved".Translate().ToToast();
                }
            }
        }

        /// <summary>
        /// Checks the name, main category and secondary category in that order and stops at the
        /// first failure, so the user sees one toast at a time.
        /// </summary>
        private bool ValidateModel()
        {
            if (Place.Name.IsEmpty())
            {
                "EnterAssetName".Translate().ToToast();

                return false;
            }

            if (Place.MainCategory == null)
            {
                "SelectMainAssetCategory".Translate().ToToast();

                return false;
            }

            if (Place.SecondaryCategory == null)
            {
                "SelectSecondaryAssetCategory".Translate().ToToast();

                return false;
            }

            return true;
        }

        /// <summary>
        /// Needs Place and MapView set. Runs its steps one after another: relationship flags,
        /// registration count, pictures, reviews, then the map pin. An exception in an earlier
        /// await leaves the later parts unloaded.
        /// </summary>
        public async Task LoadPlaceDetailsAsync()
        {
            var catalogService = new CatalogServices(App.ServerConfiguration, App.Current.AccessToken);

            var relationship = await catalogService.GetAccountAssetRelationshipAsync(Place.AssetGuid, App.Current.CurrentAccount.AccountGuid);

            // The relationship is tested flag by flag with a mask; for example, Favorite|Owner
            // gives IsFavorite and IsOwner true and IsEditor false.
            IsFavorite = (relationship & AccountEntityRelationshipType.Favorite) == AccountEntityRelationshipType.Favorite;
            IsEditor = (relationship & AccountEntityRelationshipType.Editor) == AccountEntityRelationshipType.Editor;
            IsOwner = (relationship & AccountEntityRelationshipType.Owner) == AccountEntityRelationshipType.Owner;

            // EditPlaceCommand's CanExecute reads the two flags just set, so it is re-evaluated
            // here.
            EditPlaceCommand.RaiseCanExecuteChanged();

            var interactionCount = await catalogService.GetAccountAssetInteractionAsync(Place.AssetGuid, App.Current.CurrentAccount.AccountGuid, AccountEntityInteractionType.Registration);

            // Any earlier registration counts, however long ago it was.
            IsRegistredHere = interactionCount > 0;

            await LoadPicturesAsync();
            await LoadReviewsAsync();

            LocalizeAssetOnMap();
        }

        public async Task LoadReviewsAsync()
        {
            var catalogService = new CatalogServices(App.ServerConfiguration, App.Current.AccessToken);
            var reviews = await catalogService.GetReviewsAsync(Place.AssetGuid);
            // Replaces the whole collection with the server's reviews for Place.
            Reviews = new ObservableCollection<PostModel>(reviews);
        }

        /// <summary>
        /// With an address, builds a single pin for the place and centres on it; without one,
        /// centres on the device location and leaves CustomPins unchanged, which throws if
        /// CurrentLocation is null. Either way the region has a 1000 m radius.
        /// </summary>
        public void LocalizeAssetOnMap()
        {
            Position position;

            if (Place.Address != null)
            {
                position = new Position(Place.Address.Latitude, Place.Address.Longitude);
                // A new list is assigned rather than added to, so the setter raises a change the
                // map binding can react to.
                CustomPins = new List<CustomPin>() { new CustomPin()
                {
                    Entity = Place,
                    ShowInfoWindow = false,
                    Marker = "marker_default_48dp.png",
                    ThumbImageUri = string.Empty,
                    IsOnline = false,
                    LastViewOnline = string.Empty,
                    Pin = new Pin
                    {
                        Address = Place.FormattedLastLocation,
                        Label = Place.Name,
                        Type = PinType.Place,
                        Position = position
                    }
                } };
            }
            else
            {
                position = new Position(App.Current.CurrentLocation.Latitude, App.Current.CurrentLocation.Longitude);
            }

            var mapRegion = MapSpan.FromCenterAndRadius(position, Distance.FromMeters(1000));

            MapView.MoveToRegion(mapRegion);
        }

        public async Task LoadPlacesAsync()
        {
            // Without a current location no query runs and Places keeps its previous contents;
            // IsBusy is cleared either way.
            IsBusy = true;

            if (App.Current.CurrentLocation != null)
            {
                var catalogService = new CatalogServices(App.ServerConfiguration, App.Current.AccessToken);
                // The search is centred on the device and limited by AppSettings.SearchRadius;
                // SearchQuery is encoded, and null is passed through when no query was typed.
                var places = await catalogService.FindAssetsAsync(
                    (decimal)App.Current.CurrentLocation.Latitude,
                    (decimal)App.Current.CurrentLocation.Longitude,
                    (decimal)AppSettings.SearchRadius,
                    SearchQuery?.Encode());

                Places = new ObservableCollection<AssetModel>(places);
            }

            IsBusy = false;
        }

        public void ViewPlaceOnMap()
        {
            // Opens the map page with "PlaceListPage" as its parameter.
            _navigationService.NavigateTo("MapPage", "PlaceListPage");
        }

        public void CreateNewPlace()
        {
            // A fresh AssetModel goes to the add/edit page; SavePlace runs its duplicate check
            // whenever the place's Id is 0 or less.
            _navigationService.NavigateTo("PlaceAddEditPage", new AssetModel());
        }

        public async Task LoadPicturesAsync()
        {
            var catalogService = new CatalogServices(App.ServerConfiguration, App.Current.AccessToken);
            // Requests at most NoMaxPicturesOfGallery pictures and replaces the collection, so
            // media messages applied to the old one are discarded.
            var pictures = await catalogService.GetPicturesAsync(Place.AssetGuid, NoMaxPicturesOfGallery);
            Pictures = new ObservableCollection<PictureModel>(pictures);
        }

        public async Task LoadPeopleOnPlaceAsync()
        {
            // ViewType selects the data source; any value other than "board" or "whoIsHere" leaves
            // People unchanged, as does a board without a known location or a place without an
            // address.
            if (ViewType == "board" && App.Current.CurrentLocation != null)
            {
                // A distance of 0 is passed to the board query unchanged.
                var distance = 0;

                var catalogService = new CatalogServices(App.ServerConfiguration, App.Current.AccessToken);
                var people = await catalogService.GetAssetBoardAsync(
                    Place.AssetGuid,
                    (decimal)App.Current.CurrentLocation.Latitude,
                    (decimal)App.Current.CurrentLocation.Longitude,
                    distance,
                    SearchPeopleQuery?.Encode());

                People = new ObservableCollection<AccountProfileModel>(people);
            }
            else if (ViewType == "whoIsHere" && Place.Address != null)
            {
                // Visitors are searched within 1000 of the place's stored address.
                var distanceToMax = 1000;

                var accountsServices = new AccountServices(App.ServerConfiguration, App.Current.AccessToken);
                var people = await accountsServices.FindAccountsAsync(
                    (decimal)Place.Address.Latitude,
                    (decimal)Place.Address.Longitude,
                    distanceToMax,
                    SearchPeopleQuery?.Encode());

                People = new ObservableCollection<AccountProfileModel>(people);
            }
        }

        public async Task LoadFeaturesRatingAsync()
        {
            var catalogService = new CatalogServices(App.ServerConfiguration, App.Current.AccessToken);
            // Ratings are fetched for this place as seen by the signed-in account and replace the
            // whole collection.
            var featuresRating = await catalogService.GetAssetFeaturesRatingAsync(Place.AssetGuid, App.Current.CurrentAccount.AccountGuid);
            FeaturesRating = new ObservableCollection<AssetFeatureRatingModel>(featuresRating);
        }

        #endregion

        #region Messages

        private void SubscribeToMessages()
        {
            // Subscriptions are made once per instance, from the constructor; this handler reloads
            // the place list when the location address changes.
            MessagingService.Current.Subscribe(AppMessagesKey.ChangedCurrentLocationAddress, async service =>
            {
                await LoadPlacesAsync();
            });

            // A saved place shows in the list at once.
            MessagingService.Current.Subscribe(AppMessagesKey.AssetSaved, async service =>
            {
                await LoadPlacesAsync();
            });

            MessagingService.Current.Subscribe<CategoryModel>(AppMessagesKey.SelectedMainAssetCategory, (service, category) =>
            {
                // A new main category clears the secondary one, because secondary choices are
                // requested under the main category's Id.
                Place.MainCategory = category;
                Place.SecondaryCategory = null;

                // Place's setter is bypassed here, so its change and the two computed flags are
                // raised by hand.
                RaisePropertyChanged(() => Place);
                RaisePropertyChanged(() => IsMainPlaceCategorySelected);
                RaisePropertyChanged(() => IsSecondaryPlaceCategorySelected);
            });

            MessagingService.Current.Subscribe<CategoryModel>(AppMessagesKey.SelectedSecondaryAssetCategory, (service, category) =>
            {
                // Only the secondary flag can change here, so only it and Place are raised.
                Place.SecondaryCategory = category;

                RaisePropertyChanged(() => Place);
                RaisePropertyChanged(() => IsSecondaryPlaceCategorySelected);
            });

            // Both media handlers do nothing until Pictures has been loaded.
            MessagingService.Current.Subscribe<PictureModel>(AppMessagesKey.MediaDeleted, (service, picture) =>
            {
                Pictures?.Remove(picture);
            });

            MessagingService.Current.Subscribe<PictureModel>(AppMessagesKey.MediaAdded, (service, picture) =>
            {
                Pictures?.Insert(0, picture);
            });
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The navigation service goes to the base view model, and the message subscriptions start
        /// at construction.
        /// </summary>
        public PlaceViewModel(ICustomNavigationService navigationService)
            : base(navigationService)
        {
            SubscribeToMessages();
        }

        #endregion
    }
}
