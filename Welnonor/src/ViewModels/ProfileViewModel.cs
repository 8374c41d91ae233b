/*
 * Backs a profile screen for any account. It holds the shown account, five lazily filled lists
 * (favorite places, reviews, pictures, followings, followers) and the commands the view binds to.
 * LoadDataAsync reads Account, so Account must be set before it runs; it then marks whether this
 * is the signed-in account, selects tab 0 and, for other accounts, asks the server whether they
 * are already followed. Selecting a tab loads that tab's list only the first time, tracked by a
 * per-tab flag array that ClearData resets. The delete and follow commands change local lists and
 * counters only when the server reports success, then broadcast ChangedCurrentAccountProfile,
 * which this instance also handles by re-raising Account.
 */
using GalaSoft.MvvmLight.Command;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Welnonor.Configuration;
using Welnonor.Core.Constants;
using Welnonor.Core.Extensions;
using Welnonor.Core.Interfaces;
using Welnonor.Core.Models.Response;
using Welnonor.Core.Services;
using Welnonor.Helpers;
using Welnonor.Models;
using Welnonor.Services;
using Welnonor.Services.Messages;
using Welnonor.ViewModels.Base;
using Xamarin.Forms;
using Plugin.Media;
using System;
using Plugin.Media.Abstractions;

namespace Welnonor.ViewModels
{
    /// <summary>
    /// Defines the ViewModel for Profile View 
    /// </summary>
    public class ProfileViewModel : BaseViewModel
    {
        #region Private 
        /// <summary>
        /// Number of tabs. It sizes the loaded-flag array and bounds the reset loop in ClearData,
        /// so the five tab indexes below must stay within 0..NO_TABS-1.
        /// </summary>
        private const int NO_TABS = 5;
        /// <summary>
        /// Tab indexes as sent by the view through SelectTabIndexCommand and matched in
        /// LoadDetailsAsync; for example "3" parses to TAB_FOLLOWING.
        /// </summary>
        private const int TAB_FAVORITE_PLACES = 0;
        private const int TAB_REVIEWS = 1;
        private const int TAB_PICTURES = 2;
        private const int TAB_FOLLOWING = 3;
        private const int TAB_FOLLOWERS = 4;

        /// <summary>
        /// Account object user
        /// </summary>
        AccountProfileModel _account;

        /// <summary>
        /// Favorite places list
        /// </summary> 
        ObservableCollection<AssetModel> _favoritePlaces;

        /// <summary>
        /// Asset reviews list 
        /// </summary>
        ObservableCollection<PostModel> _reviews;

        /// <summary>
        /// Pictures of the shown account; a MediaDeleted message also removes entries here.
        /// </summary>
        ObservableCollection<PictureModel> _pictures;

        /// <summary>
        /// List of account followings
        /// </summary>
        ObservableCollection<AccountProfileModel> _followings;

        /// <summary>
        /// Accounts that follow the shown account; the follow command adds or removes the signed-in
        /// account here.
        /// </summary>
        ObservableCollection<AccountProfileModel> _followers;

        /// <summary>
        /// One flag per tab, set to true once that tab's load has started, so selecting the tab
        /// again does not fetch again. RefreshCommand reloads regardless, and ClearData clears
        /// every flag.
        /// </summary>
        bool[] _isCurrentTabAlreadyLoaded = new bool[NO_TABS];

        /// <summary>
        /// Whether the signed-in account follows the shown one; FollowAccountAsync uses it to
        /// choose between asking to unfollow and following directly.
        /// </summary>
        bool _alreadyFollowAccount;

        bool _isCurrentAccount;

        string _accountLastOnline;

        /// <summary>
        /// -1 means no tab is selected yet, so the first assignment of tab 0 counts as a change and
        /// triggers its load.
        /// </summary>
        int _selectedTabIndex = -1;

        /// <summary>
        /// Command backing fields; each is created on the first read of its property and reused
        /// after that.
        /// </summary>
        RelayCommand _refreshCommand;

        RelayCommand _editProfileCommand;
        RelayCommand _pickOrTakePhotoCommand;

        RelayCommand _saveProfileCommand;
        RelayCommand _followCommand;


        RelayCommand<string> _selectTabIndexCommand;  
        RelayCommand<AssetModel> _viewPlaceDetailsCommand;
        RelayCommand<object> _delPlaceFromFavoriteCommand;

        RelayCommand<object> _deleteReviewCommand;
        RelayCommand<object> _deleteFollowingCommand;
        RelayCommand<AccountProfileModel> _viewAccountProfileCommand;
        RelayCommand<PostModel> _viewReviewPlaceDetailsCommand;
        RelayCommand<object> _viewImageCommand;


        #endregion

        #region Public 


        /// <summary>
        /// Account object user
        /// </summary>
        public AccountProfileModel Account
        {
            get { return _account; }
            set
            {
                Set(ref _account, value);
            }
        }

        /// <summary>
        /// Returns if the loaded account is the same as the current account.
        /// </summary>
        public bool IsCurrentAccount
        {
            get { return _isCurrentAccount; }
            set
            {
                Set(ref _isCurrentAccount, value);
            }
        }

        /// <summary>
        /// Returns account last online
        /// </summary>
        public string AccountLastOnline
        {
            get { return _accountLastOnline; }
            set
            {
                Set(ref _accountLastOnline, value);
            }
        }

        /// <summary>
        /// Returns or sets if the Account is in current account followings list .
        /// </summary>
        public bool AlreadyFollowAccount
        {
            get { return _alreadyFollowAccount; }
            set
            {
                Set(ref _alreadyFollowAccount, value);
            }
        }

        /// <summary>
        /// List of account favorite places
        /// </summary>
        public ObservableCollection<AssetModel> FavoritePlaces
        {
            get
            {
                // Created on first read, so bindings and the Remove and Clear calls get a
                // collection even before any load; this getter never returns null.
                return _favoritePlaces ?? (_favoritePlaces = new ObservableCollection<AssetModel>());
            }

            set
            {
                Set(ref _favoritePlaces, value);
            }
        }

        /// <summary>
        /// List of account followings
        /// </summary>
        public ObservableCollection<AccountProfileModel> Followings
        {
            get
            {
                return _followings ?? (_followings = new ObservableCollection<AccountProfileModel>());
            }

            set
            {
                Set(ref _followings, value);
            }
        }

        /// <summary>
        /// List of people that follow current account
        /// </summary>
        public ObservableCollection<AccountProfileModel> Followers
        {
            get
            {
                return _followers ?? (_followers = new ObservableCollection<AccountProfileModel>());
            }

            set
            {
                Set(ref _followers, value);
            }
        }

        /// <summary>
        /// List of asset reviews
        /// </summary>
        public ObservableCollection<PostModel> Reviews
        {
            get
            {
                return _reviews ?? (_reviews = new ObservableCollection<PostModel>());
            }

            set
            {
                Set(ref _reviews, value);
            }
        }

        /// <summary>
        /// List of account pictures
        /// </summary>
        public ObservableCollection<PictureModel> Pictures
        {
            get
            {
                return _pictures ?? (_pictures = new ObservableCollection<PictureModel>());
            }

            set
            {
                Set(ref _pictures, value);
            }
        }

        /// <summary>
        /// Returns or sets the current selected tab index 
        /// </summary>
        public int SelectedTabIndex
        {
            get { return _selectedTabIndex; }
            set
            {
                // previous is captured before Set so a real change can be detected; assigning the
                // same index again loads nothing.
                var previous = _selectedTabIndex;
                Set(ref _selectedTabIndex, value);

                if (_selectedTabIndex != previous)
                {
                    // The flag is set before the load starts, so selecting the same tab again
                    // while its request is still running does not start a second one.
                    if (_isCurrentTabAlreadyLoaded[_selectedTabIndex] == false)
                    {
                        _isCurrentTabAlreadyLoaded[_selectedTabIndex] = true;
                        // The returned task is not awaited: the setter returns at once, and the
                        // collection property is replaced when the request completes.
                        LoadDetailsAsync(_selectedTabIndex);
                    }
                }
            }
        }


        /// <summary>
        ///Gets the command that selects the tab index.
        /// </summary>
        public RelayCommand<string> SelectTabIndexCommand
        {
            get
            {
                return _selectTabIndexCommand
                       ?? (_selectTabIndexCommand = new RelayCommand<string>(index =>
                       {
                           // The view passes the index as text; for example "2" becomes
                           // TAB_PICTURES and loads the pictures on the first visit. Text that is
                           // not a number makes int.Parse throw.
                           SelectedTabIndex = int.Parse(index);
                       }, index => true));
            }
        }


        /// <summary>
        ///Gets the command that opens place detail page.
        /// </summary>
        public RelayCommand<AssetModel> ViewPlaceDetailsCommand
        {
            get
            {
                return _viewPlaceDetailsCommand
                       ?? (_viewPlaceDetailsCommand = new RelayCommand<AssetModel>(place =>
                       {
                           if (place == null)
                               return;

                           // The tapped asset is passed as the navigation parameter of the details
                           // page; a null tap is ignored above.
                           _navigationService.NavigateTo("PlaceDetailsPage", place);
                           
                       }, place => true));
            }
        }


        /// <summary>
        /// Gets the command that follow or not follow account user  
        /// </summary>
        public RelayCommand FollowAccountCommand
        {
            get
            {
                return _followCommand
                       ?? (_followCommand = new RelayCommand(async () =>
                       {
                           await FollowAccountAsync();
                       }, () => true));
            }
        }


        /// <summary>
        /// Gets the command that request edit account profile 
        /// </summary>
        public RelayCommand EditProfileCommand
        {
            get
            {
                return _editProfileCommand
                       ?? (_editProfileCommand = new RelayCommand(() =>
                       {    
                           // Passes the shown Account as the parameter of the edit page.
                           _navigationService.NavigateTo("ProfileEditPage",Account);
                       }, () => true));
            }
        }


        /// <summary>
        /// Gets the command that pick or take photo 
        /// </summary>
        public RelayCommand PickOrTakePhotoCommand
        {
            get
            {
                return _pickOrTakePhotoCommand
                       ?? (_pickOrTakePhotoCommand = new RelayCommand(async () =>
                       {
                           // Nothing is uploaded or shown when no photo comes back (null).
                           var currentPhoto = await PickOrTakePhoto();

                           if (currentPhoto != null)
                           {
                               // The HUD object is disposed when this block ends, which is after
                               // both the upload and the handling of its result.
                               using(new HUD("Saving".Translate()))
                               {
                                   var responseModel = await new AccountServices(App.ServerConfiguration , App.Current.AccessToken).UploadAvatarAsync(currentPhoto);
                                   if (responseModel != null && responseModel.Code == ResponseCode.OK)
                                   {
                                       // On success the response Message is used as the uploaded
                                       // file's URL, which becomes the avatar of both the shown
                                       // account and the signed-in account.
                                       var fileUrl = responseModel.Message;
                                       // Save account profileImage Url;
                                       Account.ProfileImageUrl = fileUrl;
                                       App.Current.CurrentAccount.ProfileImageUrl = fileUrl;   
                                       // The signed-in account's photo count goes up by one for
                                       // the new upload.
                                       App.Current.CurrentAccount.NoPhotos ++;

                                       // Subscribers, this instance included, refresh their
                                       // profile bindings in response.
                                       MessagingService.Current.SendMessage(AppMessagesKey.ChangedCurrentAccountProfile);

                                       "Saved".Translate().ToToast();
                                   }
                                   else
                                   {
                                       // A null response also ends up here; the alert then carries
                                       // a null message.
                                       MessagingService.Current.SendMessage(
                                             DefaultMessagesKey.DisplayAlert, 
                                             new MessagingServiceAlert()
                                             {
                                                 Cancel = "Ok".Translate(),
                                                 Message = responseModel?.Message,
                                                 OnCompleted = null,
                                                 Title = "Warning".Translate()
                                             });
                                   }
                               }
                           }
                       }, () => true));
            }
        }


        /// <summary>
        /// Gets the command that save the profile account
        /// </summary>
        public RelayCommand SaveProfileCommand
        {
            get
            {
                return _saveProfileCommand
                       ?? (_saveProfileCommand = new RelayCommand(async () =>
                       {
                          await SaveProfile();
                       }, () => true));
            }
        }



        /// <summary>
        /// Gets the command that delete the selected asset as current account favorite.
        /// </summary> 
        public RelayCommand<object> DelAssetFromFavoriteCommand
        {
            get
            {
                return _delPlaceFromFavoriteCommand ?? (_delPlaceFromFavoriteCommand = new RelayCommand<object>(async sender =>
                {
                    // IsBusy brackets the request, and the command reports it cannot execute while
                    // IsBusy is true or when the profile is not the signed-in account's own.
                    IsBusy = true;
                    // The parameter must be an AssetModel; any other type throws on this cast.
                    var asset = (AssetModel)sender;

                    // Get the service                     
                    var assetServices = new CatalogServices(App.ServerConfiguration,App.Current.AccessToken);

                    // Request removal of the favorite relationship
                     var result = await assetServices.DelAccountAssetRelationshipAsync(asset.AssetGuid, App.Current.CurrentAccount.AccountGuid, AccountEntityRelationshipType.Favorite);
                    // Only on success is the asset dropped from the list and the favorite count
                    // lowered by one, for example from 4 to 3.
                    if (result)
                    {
                        FavoritePlaces.Remove(asset);
                        Account.NoFavoriteAssets--;
                        MessagingService.Current.SendMessage(AppMessagesKey.ChangedCurrentAccountProfile);
                    }

                    IsBusy = false;
                }, sender => !IsBusy && IsCurrentAccount));
            }
        }




        /// <summary>
        /// Gets the command that delete post_event_assest_comment as current account.
        /// </summary> 
        public RelayCommand<object> DeleteReviewCommand
        {
            get
            {
                return _deleteReviewCommand ?? (_deleteReviewCommand = new RelayCommand<object>(async sender =>
                {
                    IsBusy = true;
                    // The parameter must be a PostModel; the whole post is sent to the delete
                    // request.
                    var post = (PostModel)sender;

                    // Get the service                     
                    var assetServices = new CatalogServices(App.ServerConfiguration, App.Current.AccessToken);

                    // Request review deletion
                    var result = await assetServices.DeleteAssetReviewAsync(post);
                    // On success the review leaves the list and the review count drops by one.
                    if (result)
                    {
                        Reviews.Remove(post);
                        Account.NoReviews--;
                        MessagingService.Current.SendMessage(AppMessagesKey.ChangedCurrentAccountProfile);
                    }

                    IsBusy = false;
                }, sender => !IsBusy));
            }
        }




        /// <summary>
        /// Gets the command that delete relationship account-relationship-account as CurrentAccount.
        /// </summary> 
        public RelayCommand<object> DeleteFollowingCommand
        {
            get
            {
                return _deleteFollowingCommand ?? (_deleteFollowingCommand = new RelayCommand<object>(async sender =>
                {
                    IsBusy = true;
                    // The parameter is the followed account to drop; the request passes false to
                    // stop following.
                    var followig = (AccountProfileModel)sender;

                    // Get the service                     
                    var accountService = new AccountServices(App.ServerConfiguration, App.Current.AccessToken);

                    // Request to stop following the account
                    var result = await accountService.FollowAccountAsync(followig.AccountGuid,false);
                    // On success the account leaves Followings, and the following count of the
                    // shown account drops by one.
                    if (result)
                    {
                        Followings.Remove(followig);
                        Account.NoFollowings--;
                        MessagingService.Current.SendMessage(AppMessagesKey.ChangedCurrentAccountProfile);
                        "NowDoNotFollowThisAccount".Translate().Fmt(followig.FullName).ToToast();
                    }

                    IsBusy = false;
                }, sender => !IsBusy));
            }
        }



        /// <summary>
        /// Gets the command that this page is refreshed 
        /// </summary>
        public RelayCommand RefreshCommand
        {
            get
            {
                return _refreshCommand
                       ?? (_refreshCommand = new RelayCommand(async () =>
                       {
                           // Reloads the selected tab regardless of its loaded flag; while
                           // SelectedTabIndex is still -1, no case matches and only IsBusy
                           // toggles.
                           await LoadDetailsAsync(SelectedTabIndex);
                       }, () => true));
            }
        }


        /// <summary>
        ///Gets the command that opens account profile page.
        /// </summary>
        public RelayCommand<AccountProfileModel> ViewAccountProfileCommand
        {
            get
            {
                return _viewAccountProfileCommand
                       ?? (_viewAccountProfileCommand = new RelayCommand<AccountProfileModel>(account =>
                       {
                           if (account == null)
                               return;

                           // Opens another profile page with the tapped account as its parameter.
                           _navigationService.NavigateTo("ProfilePage", account);

                       }, account => true));
            }
        }

        /// <summary>
        ///Gets the command that opens place detail page.
        /// </summary>
        public RelayCommand<PostModel> ViewReviewPlaceDetailsCommand
        {
            get
            {
                return _viewReviewPlaceDetailsCommand
                       ?? (_viewReviewPlaceDetailsCommand = new RelayCommand<PostModel>(review =>
                       {
                           if (review == null)
                               return;

                           // Navigates to the asset the review belongs to, not to the review
                           // itself.
                           _navigationService.NavigateTo("PlaceDetailsPage", review.Asset);

                       }, review => true));
            }
        }

        /// <summary>
        ///Gets the command that view image page.
        /// </summary>
        public RelayCommand<object> ViewImageCommand
        {
            get
            {
                return _viewImageCommand
                       ?? (_viewImageCommand = new RelayCommand<object>(sender =>
                       {
                           // The parameter is the list view's tap event args. The item comes from
                           // ItemData, and anything that is not a PictureModel is ignored.
                           var image = ((Syncfusion.ListView.XForms.ItemTappedEventArgs)sender).ItemData as PictureModel;
                           if (image == null)
                               return;

                           _navigationService.NavigateTo("ImagePage", image);

                       }, sender => true));
            }
        }

        /// <summary>
        /// Resets this instance for another account. Writing the field directly bypasses the
        /// setter, so no load starts, and clearing the flags makes each tab load again on its next
        /// selection.
        /// </summary>
        public void ClearData()
        {
            _selectedTabIndex = -1;
            for (int i = 0; i < NO_TABS; i++)
            {
                _isCurrentTabAlreadyLoaded[i] = false;
            }


            // Reset here until LoadDataAsync asks the server again.
            AlreadyFollowAccount = false; 

            // The collections are emptied in place, not replaced with new ones.
            FavoritePlaces?.Clear();
            Reviews?.Clear();    
            Pictures?.Clear();
            Followings?.Clear();
            Followers.Clear();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor class
        /// </summary>
        /// <param name="navigationService"></param>  
        public ProfileViewModel(ICustomNavigationService navigationService) : base(navigationService)
        {
            // Subscribes at construction, so profile changes and media deletions reach this
            // instance from the start.
            SubscribeToMessages();
        }

        #endregion

        #region Methods Private

        /// <summary>
        /// Toggles the follow relationship between the signed-in account and the shown one.
        /// Unfollowing first asks for confirmation; following goes straight to the server.
        /// </summary>
        async Task FollowAccountAsync()
        {
            if (AlreadyFollowAccount)
            {
                // Validate user action
                MessagingService.Current.SendMessage<MessagingServiceQuestion>(DefaultMessagesKey.DisplayQuestion,
                new MessagingServiceQuestion()
                {
                    Title = "Confirmation".Translate(),
                    Question = "AlreadyFollowAccountStopFollowing".Translate().Fmt(Account.FullName()),
                    Negative = "No".Translate(),
                    Positive = "Yes".Translate(),
                    OnCompleted = async (confirm) =>
                    {
                        // If not resume, return;
                        if (!confirm)
                            return;

                        // Request to stop following the account
                        var accountService = new AccountServices(App.ServerConfiguration, App.Current.AccessToken);
                        // Runs only after a Yes answer, and reads Account as it is at that moment.
                        var result = await accountService.FollowAccountAsync(Account.AccountGuid, false);
                        if (result)
                        {
                            AlreadyFollowAccount = false;
                            // Reverses the follow branch below: the signed-in account leaves
                            // Followers, and both counters drop by one.
                            Followers.Remove(App.Current.CurrentAccount);
                            Account.NoFollowers -= 1;
                            App.Current.CurrentAccount.NoFollowings -= 1;
                            MessagingService.Current.SendMessage(AppMessagesKey.ChangedCurrentAccountProfile);
                            "NowDoNotFollowThisAccount".Translate().Fmt(Account.FullName).ToToast();
                        }
                    }
                });  
            }
            else
            {
                // Follows without asking. For example, a profile showing 10 followers then shows
                // 11, and the signed-in account's following count rises by one, but only if the
                // server reports success.
                var accountService = new AccountServices(App.ServerConfiguration, App.Current.AccessToken);
                var result = await accountService.FollowAccountAsync(Account.AccountGuid, true);
                if (result)
                {
                    AlreadyFollowAccount = true;
                    Followers.Add(App.Current.CurrentAccount);
                    Account.NoFollowers += 1;
                    App.Current.CurrentAccount.NoFollowings += 1;
                    MessagingService.Current.SendMessage(AppMessagesKey.ChangedCurrentAccountProfile);
                    "NowFollowThisAccount".Translate().Fmt(Account.FullName).ToToast();
                }
            }
        }

        /// <summary>
        /// Validates the shown Account, then sends it to the server and reports the outcome as a
        /// toast or an alert.
        /// </summary>
        public async Task SaveProfile()
        {
            // Stops before any request when a check fails; the reason is shown as a toast.
            if (!ValidateModel())
                return;

            using (new HUD("Saving".Translate()))
            {
                // Sends the whole Account model with the values edited through bindings.
                var responseModel = await new AccountServices(App.ServerConfiguration, App.Current.AccessToken).SaveAccountProfileAsync(Account);
                if (responseModel != null && responseModel.Code == ResponseCode.OK)
                {
                    MessagingService.Current.SendMessage(AppMessagesKey.ChangedCurrentAccountProfile);
                    "Saved".Translate().ToToast();
                }
                else
                {
                    MessagingService.Current.SendMessage(
                         DefaultMessagesKey.DisplayAlert,
                         new MessagingServiceAlert()
                         {
                             Cancel = "Ok".Translate(),
                             Message = responseModel?.Message,
                             OnCompleted = null,
                             Title = "AccountRegistration".Translate()
                         });
                }
            }
        }

        /// <summary>
        /// Checks in order and stops at the first failure, so only one toast shows: first name,
        /// last name, then at least one of email or phone, then the email format only when an email
        /// is given. For example, a blank email with a phone number passes the last two checks.
        /// </summary>
        bool ValidateModel()
        {
            if (Account.FirstName.IsEmpty() )
            {
                "EnterFirstName".Translate().ToToast();
                return false;
            }

            if (Account.LastName.IsEmpty() )
            {
                "EnterLastName".Translate().ToToast();
                return false; 
            }

            if(Account.Email.IsEmpty() && Account.PhoneNumber.IsEmpty())
            {
                "EnterEmailOrProneNumber".Translate().ToToast();  
                return false;
            }

            if (!Account.Email.IsEmpty() && !Account.Email.IsValidEmail())
            {
                "EnteredEmailIsNotValid".Translate().ToToast();
                return false;
            }

            return true;
        }


       /// <summary>
       /// Fetches one tab's list for the shown account and replaces the matching collection
       /// property as a whole, so bindings receive a new collection rather than item changes. An
       /// index outside 0..4 matches no case and only toggles IsBusy.
       /// </summary>
       public async Task LoadDetailsAsync(int tabIndex)
        {
            IsBusy = true;

            // Request informatio about the current account
            var accountService = new AccountServices(App.ServerConfiguration,App.Current.AccessToken);

            switch (tabIndex)
            {
                case TAB_FAVORITE_PLACES:
                    var assets = await accountService.GetListOfFavoriteAssetsAsync(Account.AccountGuid);
                    FavoritePlaces = new ObservableCollection<AssetModel>(assets);
                    break;

                case TAB_REVIEWS:
                    var reviews = await accountService.GetListOfCommentsAsync(Account.AccountGuid);
                    Reviews = new ObservableCollection<PostModel>(reviews);
                    break;

                case TAB_PICTURES:
                    var pictures = await accountService.GetPicturesAsync(Account.AccountGuid);
                    Pictures = new ObservableCollection<PictureModel>(pictures);
                    break;
                
                case TAB_FOLLOWING:
                    var followings = await accountService.GetListOfFollowingAsync(Account.AccountGuid);
                    Followings = new ObservableCollection<AccountProfileModel>(followings);
                    break;

                case TAB_FOLLOWERS:
                    var followers = await accountService.GetListOfFollowersAsync(Account.AccountGuid);
                    Followers = new ObservableCollection<AccountProfileModel>(followers);
                    // Recomputes the follow state from the fetched followers by looking for the
                    // signed-in account object with Contains.
                    AlreadyFollowAccount = Followers.Contains(App.Current.CurrentAccount);
                    break;
            }


            IsBusy = false;
        }


        /// <summary>
        /// Load data
        /// </summary>
        public async Task LoadDataAsync()
        { 
            // Decides whether the own-profile actions apply, by comparing the shown account with
            // the signed-in account using ==.
            IsCurrentAccount = Account == App.Current.CurrentAccount;
            // Triggers the favorites load through the setter. It loads only when the index was
            // different before, as it is after construction or ClearData.
            SelectedTabIndex = TAB_FAVORITE_PLACES;  
            // Asked at once, so the follow button is right before the followers tab is visited.
            if (!IsCurrentAccount)
                AlreadyFollowAccount = await new AccountServices(App.ServerConfiguration, App.Current.AccessToken).AlreadyFollowAccountAsync(Account.AccountGuid);
        }

        /// <summary>
        /// Both handlers stay bound to this instance. A profile change re-raises Account so bound
        /// fields read it again, and a deleted picture is removed from Pictures if it is there.
        /// </summary>
        void SubscribeToMessages()
        {
            MessagingService.Current.Subscribe(AppMessagesKey.ChangedCurrentAccountProfile, (service) =>
            {
                RaisePropertyChanged(() => Account);
            });

            MessagingService.Current.Subscribe<PictureModel>(AppMessagesKey.MediaDeleted, (service, picture) =>
            {
                Pictures?.Remove(picture);
            });
        }

        #endregion
    }
}
