/*
 * Shows the pictures of an entity passed in EntitySource, which is handled as an asset or an
 * account profile. Title and guid are read from whichever type it is, with a generic gallery title
 * otherwise. LoadDataAsync picks a loader by that type and replaces Pictures with the fetched
 * list. Commands open a tapped image or the picture owner's profile, or delete the current picture
 * after a yes/no question. MediaDeleted and MediaAdded messages, subscribed in the constructor,
 * keep Pictures in step with changes made elsewhere.
 */
using System.Collections.Generic;
using Welnonor.Services;
using GalaSoft.MvvmLight.Command;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Welnonor.Configuration;
using Welnonor.Models;
using Welnonor.Core.Extensions;
using Welnonor.Services.Messages;
using Welnonor.Core.Services;
using Welnonor.ViewModels.Base;
using Syncfusion.ListView.XForms;
using ItemTappedEventArgs = Syncfusion.ListView.XForms.ItemTappedEventArgs;
using Welnonor.Views;
using Xamarin.Forms;
using Welnonor.Core.Interfaces;
using Welnonor.Core.Constants;

namespace Welnonor.ViewModels
{
	public class ImagesViewModel : BaseViewModel
	{
		#region Fields
		private ObservableCollection<PictureModel> _pictures;
		private bool _isCurrentAccount;
		private PictureModel _currentPicture;
		private RelayCommand<object> _viewImageCommand;
		private RelayCommand _viewAccountProfileCommand;
		private RelayCommand _deletePhotoCommand;
		private RelayCommand<string> _reportInappropriatePhotoCommand;
		private RelayCommand _refreshCommand;
		#endregion

		#region Properties
		/// <summary>
		/// Set before loading. Its runtime type decides the title, the guid and which loader runs;
		/// any other type loads nothing.
		/// </summary>
		public object EntitySource { get; set; }
		public ObservableCollection<PictureModel> Pictures
		{
			get { return _pictures; }
			set { Set(ref _pictures, value); }
		}
		/// <summary>
		/// An AssetModel gives its Name, an AccountProfileModel its FullName, and anything else,
		/// null included, the translated Gallery text.
		/// </summary>
		public string EntityTitle
		{
			get
			{
				if (EntitySource is AssetModel)
				{
					return ((AssetModel)EntitySource).Name;
				}

				if (EntitySource is AccountProfileModel)
				{
					return ((AccountProfileModel)EntitySource).FullName;
				}

				return "Gallery".Translate();
			}
		}
		/// <summary>
		/// Uses the same type tests as EntityTitle and returns an empty string when the source is
		/// neither type.
		/// </summary>
		public string EntityGuid
		{
			get
			{
				if (EntitySource is AssetModel)
				{
					return ((AssetModel)EntitySource).AssetGuid;
				}

				if (EntitySource is AccountProfileModel)
				{
					return ((AccountProfileModel)EntitySource).AccountGuid;
				}

				return string.Empty;
			}
		}

		public PictureModel CurrentPicture
		{
			get { return _currentPicture; }
			set 
			{ 
				Set(ref _currentPicture, value); 
				// Recomputed on every assignment by comparing the picture's Account with
				// App.Current.CurrentAccount through ==, which means reference equality unless the
				// model type defines that operator.
				IsCurrentAccount = _currentPicture.Account == App.Current.CurrentAccount; 
			}
		}
		public bool IsCurrentAccount
		{
			get { return _isCurrentAccount; }
			set { Set(ref _isCurrentAccount, value); }
		}
		#endregion

		#region Commands
		public RelayCommand RefreshCommand
		{
			get
			{
				return _refreshCommand ?? (_refreshCommand = new RelayCommand(async () =>
				{
					await LoadDataAsync();
				},
				() => true));
			}
		}

		public RelayCommand DeletePhotoCommand
		{
			get
			{
				return _deletePhotoCommand ?? (_deletePhotoCommand = new RelayCommand(() =>
				{
					// Nothing is deleted here. The question is sent as a message, and deletion
					// runs in OnCompleted only when the answer is true.
					MessagingService.Current.SendMessage(DefaultMessagesKey.DisplayQuestion, new MessagingServiceQuestion
					{
						Positive = "Yes".Translate(),
						Negative = "No".Translate(),
						Question = "DeletePhotoConfirmation".Translate(),
						Title = "Confirmation".Translate(),
						OnCompleted = async (response) =>
						{
							if (response)
							{
								var services = new MediaServices(App.ServerConfiguration, App.Current.AccessToken);
								var deleted = await services.DeleteMediaAsync(CurrentPicture.PictureGuid);
								// On success the local photo count drops by one and the profile
								// change is announced. MediaDeleted then carries the picture, so
								// subscribers, this class's own handler included, drop it from
								// Pictures before navigation goes back.
								if (deleted)
								{
									// Update last account data
									App.Current.CurrentAccount.NoPhotos -= 1;
									MessagingService.Current.SendMessage(AppMessagesKey.ChangedCurrentAccountProfile);

									// Notify media deleted
									MessagingService.Current.SendMessage(AppMessagesKey.MediaDeleted, CurrentPicture);

									// Back to previous page
									_navigationService.NavigateBackAsync();
								}
							}
						}
					});
				},
				() => true));
			}
		}
			
		public RelayCommand<string> ReportInappropriatePhotoCommand
		{
			get { return _reportInappropriatePhotoCommand; }
		}

		public RelayCommand ViewAccountProfileCommand
		{
			get
			{
				return _viewAccountProfileCommand ?? (_viewAccountProfileCommand = new RelayCommand(() =>
				{
					// A picture with no account opens nothing.
					if (CurrentPicture.Account == null)
					{
						return;
					}

					_navigationService.NavigateTo("ProfilePage", CurrentPicture.Account);
				},
				() => true));
			}
		}

		public RelayCommand<object> ViewImageCommand
		{
			get
			{
				return _viewImageCommand ?? (_viewImageCommand = new RelayCommand<object>((sender) =>
				{
					// The command parameter is the list view's tap event args; item data that is
					// not a PictureModel is ignored.
					var pictureModel = (sender as ItemTappedEventArgs).ItemData as PictureModel;
					if (pictureModel == null)
					{
						return;
					}

					_navigationService.NavigateTo("ImagePage", pictureModel);
				},
				sender => true));
			}
		}
		#endregion

		#region Methods
		public async Task LoadDataAsync()
		{
			// Asset sources load from the catalog service; a source of any other type besides an
			// account profile leaves Pictures as it is.
			if (EntitySource is AssetModel)
			{
				await LoadAssetPicturesAsync();
			}
			else if (EntitySource is AccountProfileModel)
			{
				await LoadAccountPicturesAsync();
			}
		}

		private async Task LoadAssetPicturesAsync()
		{
			var assetModel = EntitySource as AssetModel;
			var services = new CatalogServices(App.ServerConfiguration, App.Current.AccessToken);
			var pictures = await services.GetPicturesAsync(assetModel.AssetGuid);
			// A null result empties the current collection in place instead of replacing it.
			// Pictures can still be null before any load, hence the null-conditional.
			if (pictures != null)
			{
				Pictures = new ObservableCollection<PictureModel>(pictures);
			}
			else
			{
				Pictures?.Clear();
			}
		}

		private async Task LoadAccountPicturesAsync()
		{
			await Task.Delay(1000);
		}

		private void SubscribeToMessages()
		{
			// Removal uses PictureModel's Equals, which is reference equality unless the model
			// overrides it, so the message must carry the same instance held in Pictures or one
			// equal to it.
			MessagingService.Current.Subscribe<PictureModel>(AppMessagesKey.MediaDeleted, (service, picture) =>
			{
				Pictures?.Remove(picture);
			});

			MessagingService.Current.Subscribe<PictureModel>(AppMessagesKey.MediaAdded, (service, picture) =>
			{
				// Added pictures go to the end of the list; both handlers do nothing until
				// Pictures has been loaded.
				Pictures?.Add(picture);
			});
		}
		#endregion

		#region Constructors
		public ImagesViewModel(ICustomNavigationService navigationService)
			: base(navigationService)
		{
			SubscribeToMessages();
		}
		#endregion
	}
}
