/*
 * Keeps the notifications list that a view binds to. RefreshCommand awaits LoadDataAsync, which
 * rebuilds Notifications from a freshly created list. DelNotificationCommand is always enabled and
 * receives its item as an untyped object parameter.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using GalaSoft.MvvmLight.Command;
using Welnonor.ViewModels.Base;

using Welnonor.Services;

using Welnonor.Core.Extensions;
using Welnonor.Models;
using Welnonor.Core.Interfaces;

namespace Welnonor.ViewModels
{
	/// <summary>
	/// Notifications list; loading always produces an empty collection for now.
	/// </summary>
	public class NotificationsViewModel : BaseViewModel
	{
		#region VARIABLES

		private ObservableCollection<NotificationModel> _notifications;

		#endregion

		#region PROPERTIES

		public ObservableCollection<NotificationModel> Notifications {
			get { return _notifications; }
			set {
				Set(ref _notifications, value);
			}
		}

		#endregion

		#region COMMANDS

		private RelayCommand<object> _delNotificationCommand;
		public RelayCommand<object> DelNotificationCommand {
			get {
				return _delNotificationCommand ??
					(_delNotificationCommand = new RelayCommand<object>((sender) => {
					},
					(sender) => {
						return true;
					}));
			}
		}


		private RelayCommand _refreshCommand;
		public RelayCommand RefreshCommand {
			get {
				return _refreshCommand ??
					(_refreshCommand = new RelayCommand(async () => {
						// The refresh is awaited inside an async lambda, so an exception thrown by
						// LoadDataAsync is not caught here.
						await this.LoadDataAsync ();
					}, () => { return true; }));
			}
		}

		#endregion

		#region METHODS

		public async System.Threading.Tasks.Task LoadDataAsync()
		{
			// This list starts empty on each call, so every load replaces the previous contents
			// with an empty collection.
			List<NotificationModel> notifications = new List<NotificationModel> ();

			// A new collection replaces the old one, so binding sees a property change rather than
			// item changes.
			this.Notifications = new ObservableCollection<NotificationModel> (notifications);
		}

		#endregion

	
		/// <summary>
		/// The navigation service is handed to the base class and not kept here.
		/// </summary>
		public NotificationsViewModel (Welnonor.Services.ICustomNavigationService navigationService) : base (navigationService)
		{

		}
	}
}
