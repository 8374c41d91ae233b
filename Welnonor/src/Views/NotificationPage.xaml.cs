/*
 * Shows notifications bound to the app-wide notifications view model taken from the locator, and
 * hides the navigation bar only on Android.
 */
using Welnonor.ViewModels;
using GalaSoft.MvvmLight.Helpers;
using Syncfusion.ListView.XForms;
using GalaSoft.MvvmLight.Messaging;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnonor.Views
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class NotificationPage : ContentPage
	{
		/// <summary>
		/// Yields null if the binding context is changed to another type.
		/// </summary>
		protected NotificationsViewModel ViewModel => BindingContext as NotificationsViewModel;

		public NotificationPage()
		{
			BindingContext = App.VmLocator.VmNotifications;
			NavigationPage.SetHasNavigationBar (this, Device.RuntimePlatform != Device.Android);

			InitializeComponent ();

			
		}

		/// <summary>
		/// Set on the first OnAppearing and never reset, so the guarded branch runs once per page
		/// instance.
		/// </summary>
		bool _hasInitialized;
		protected override void OnAppearing ()
		{
			base.OnAppearing ();

			if (!_hasInitialized) {
				_hasInitialized = true;

			}
		}
	}
}
