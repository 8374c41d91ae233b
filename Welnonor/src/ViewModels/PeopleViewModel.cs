/*
 * Lists accounts found around the app's current location, within the configured search radius and
 * optionally filtered by SearchQuery. SearchCommand, RefreshCommand and the location-change
 * message all end in LoadAccountsAsync, which sets the shared IsBusy flag while it runs. Both
 * commands report that they cannot execute while IsBusy is true. ViewAccountProfileCommand opens
 * ProfilePage for the chosen account.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;

using Welnonor.ViewModels.Base;
using Welnonor.Services;
using Welnonor.Views;

using Welnonor.Core.Constants;
using Welnonor.Core.Extensions;
using Welnonor.Core.Interfaces;

using Welnonor.Models;
using Welnonor.Core.Services;

namespace Welnonor.ViewModels
{
	/// <summary>
	/// Searchable list of nearby people that reloads when the current location changes.
	/// </summary>
	public class PeopleViewModel : BaseViewModel
	{
        #region VARIABLES

        private ObservableCollection<AccountProfileModel> _accounts;
        /// <summary>
        /// May be null or empty. It is sent encoded with the search request.
        /// </summary>
        private string _searchQuery;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Set from outside; location-change messages are ignored while this is false.
        /// </summary>
        public bool IsViewLoaded { get; set; }

        public ObservableCollection<AccountProfileModel> Accounts {
            // Created lazily so bindings never see a null collection.
            get { return _accounts ?? (_accounts = new ObservableCollection<AccountProfileModel>()); }
			set {
				Set(ref _accounts, value);
			}
		}

        public string SearchQuery {
            get { return _searchQuery; }
            set {
                Set(ref _searchQuery, value);
            }
        }
        #endregion

        #region COMMANDS


        private RelayCommand _searchCommand;
        public RelayCommand SearchCommand
        {
            get
            {
                return _searchCommand ??
                    (_searchCommand = new RelayCommand(async () =>
                    {
                       // SearchCommand and RefreshCommand run the same load. Both use the current
                       // SearchQuery and location.
                       await this.LoadAccountsAsync();
                    }, () => { return !IsBusy; }));
            }
        }


        private RelayCommand _refreshCommand;
        public RelayCommand RefreshCommand
        {
            get
            {
                return _refreshCommand ??
                    (_refreshCommand = new RelayCommand(async () =>
                    {
                       await this.LoadAccountsAsync();
                    }, () => { return !IsBusy; }));
            }
        }

        private RelayCommand<AccountProfileModel> _viewAccountProfileCommand;
        public RelayCommand<AccountProfileModel> ViewAccountProfileCommand
        {
            get
            {
                // The command object is created on first access and reused afterwards.
                return _viewAccountProfileCommand ??
                    (_viewAccountProfileCommand = new RelayCommand<AccountProfileModel>(account =>
                    {
                        // Null parameters, such as a cleared selection, are ignored.
                        if (account == null)
                            return;
                        
                        // The page is chosen by its type name, and the account is passed along as
                        // the navigation parameter.
                        _navigationService.NavigateTo(nameof(ProfilePage), account);
                    },
                    (account) =>
                    {
                        return true;
                    }));
            }
        }

        #endregion

        #region METHODS

        public async System.Threading.Tasks.Task LoadAccountsAsync()
        {
            // IsBusy is cleared whatever happens; a failed search is reported through
            // ExceptionOccurred instead of escaping from the commands.
            IsBusy = true;

            try
            {
                // With no current location set, the list stays as it was.
                if (App.Current.CurrentLocation != null)
                {
                    // A new service is built on every load from the current server configuration
                    // and access token, so a changed token is used by the next search.
                    Services.AccountServices accountServices = new Services.AccountServices (Welnonor.App.ServerConfiguration, Welnonor.App.Current.AccessToken);

                    // Latitude, longitude and the configured radius are cast to decimal for the
                    // request. A null SearchQuery stays null through the ?. operator instead of
                    // being encoded.
                    List<AccountProfileModel> allAccounts = await accountServices.FindAccountsAsync 
                        ((decimal)App.Current.CurrentLocation.Latitude, 
                            (decimal)App.Current.CurrentLocation.Longitude, 
                            (decimal)Configuration.AppSettings.SearchRadius, SearchQuery?.Encode());

                    // The old results are replaced wholesale by a new collection, never merged
                    // with it.
                    this.Accounts = new ObservableCollection<AccountProfileModel> (allAccounts);
                }
            }
            catch (Exception ex)
            {
                // The exception is published with BaseViewModel as the sender type, so only
                // subscribers registered for that sender type and an Exception argument receive
                // it.
                MessagingCenter.Send<BaseViewModel, Exception>(this, DefaultMessagesKey.ExceptionOccurred, ex);
            }
            finally
            {
                // Runs on success, on failure and on the no-location path, so IsBusy never stays
                // set after a load.
                IsBusy = false;
            }
        }

        private void SubscribeToMessages()
        {
            // Subscribed in the constructor, so every instance listens for the whole of its
            // lifetime.
            MessagingService.Current.Subscribe(Configuration.AppMessagesKey.ChangedCurrentLocationAddress, async (service) =>
            {
                // A location change that arrives before the view is loaded triggers no reload.
                // Loading then happens only through the commands.
                if (!this.IsViewLoaded)
                    return;
                
                // The reload uses the same path as the commands, including its busy flag and error
                // reporting.
                await this.LoadAccountsAsync ();
            });
        }

        #endregion


        public PeopleViewModel (Welnonor.Services.ICustomNavigationService navigationService) : base (navigationService)
        {
            // Subscribing here ties the message handler to this instance from its creation.
            this.SubscribeToMessages ();
        }
	}
}
