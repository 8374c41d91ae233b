/*
 * Loads categories from the catalog service, filtered by optional search text and a parent
 * category id, and hands the user's pick back through a message. Search and refresh both reload
 * through LoadDataAsync and are disabled while IsBusy is set. Selecting a category broadcasts it
 * under a main or secondary key, chosen by whether ParentCategoryId is zero, then navigates back.
 */
using System;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Command;
using Welnonor.Services;
using Welnonor.Models;
using Welnonor.Core.Extensions;
using Welnonor.ViewModels.Base;
using Welnonor.Core.Services;
using Welnonor.Configuration;
using Welnonor.Core.Constants;
using Xamarin.Forms;

namespace Welnonor.ViewModels
{
	public class CategoryViewModel : BaseViewModel
	{
		#region Fields
		private string _searchQuery;
		private ObservableCollection<CategoryModel> _categories;
		private RelayCommand _searchCommand;
		private RelayCommand _refreshCommand;
		private RelayCommand<CategoryModel> _selectCategoryCommand;
		#endregion

		#region Properties
		/// <summary>
		/// Passed to the catalog query. Zero also makes a selection go out as the main category;
		/// any other value sends it as the secondary one.
		/// </summary>
		public int ParentCategoryId { get; set; }
		public string SearchQuery
		{
			get { return _searchQuery; }
			set { Set(ref _searchQuery, value); }
		}
		public ObservableCollection<CategoryModel> Categories
		{
			// Created empty on first read so bindings never see null; loading replaces the whole
			// collection instead of editing it.
			get { return _categories ?? (_categories = new ObservableCollection<CategoryModel>()); }
			set { Set(ref _categories, value); }
		}
		#endregion

		#region Commands
		public RelayCommand SearchCommand
		{
			get
			{
				return _searchCommand ?? (_searchCommand = new RelayCommand(async () =>
				{
					await LoadDataAsync();
				},
				() => !IsBusy));
			}
		}

		public RelayCommand RefreshCommand
		{
			get
			{
				return _refreshCommand ?? (_refreshCommand = new RelayCommand(async () =>
				{
					await LoadDataAsync();
				},
				() => !IsBusy));
			}
		}

		public RelayCommand<CategoryModel> SelectCategoryCommand
		{
			get
			{
				return _selectCategoryCommand ?? (_selectCategoryCommand = new RelayCommand<CategoryModel>((category) =>
				{
					if (category == null)
					{
						return;
					}

					// A ParentCategoryId of 0 sends SelectedMainAssetCategory, while e.g. 5 sends
					// SelectedSecondaryAssetCategory. The message goes out before navigating back,
					// so the previous page already holds the choice.
					MessagingService.Current.SendMessage(ParentCategoryId == 0
					                                     ? AppMessagesKey.SelectedMainAssetCategory
					                                     : AppMessagesKey.SelectedSecondaryAssetCategory, category);
					_navigationService.NavigateBackAsync();
				},
				(category) => true));
			}
		}
		#endregion

		#region Methods
		public async Task LoadDataAsync()
		{
			// IsBusy is set before the call and cleared whatever happens; a failure is reported
			// through ExceptionOccurred instead of escaping from the commands.
			IsBusy = true;

			try
			{
				var catalogServices = new CatalogServices(App.ServerConfiguration, App.Current.AccessToken);
				// Search text goes through the Encode extension, and null is passed when there is
				// none.
				var categories = await catalogServices.GetCategoriesAsync(SearchQuery?.Encode(), ParentCategoryId);
				Categories = new ObservableCollection<CategoryModel>(categories);
			}
			catch (Exception ex)
			{
				MessagingCenter.Send<BaseViewModel, Exception>(this, DefaultMessagesKey.ExceptionOccurred, ex);
			}
			finally
			{
				IsBusy = false;
			}
		}
		#endregion

		#region Constructors
		public CategoryViewModel(ICustomNavigationService navigationService)
			:base(navigationService)
		{
		}
		#endregion
	}
}
