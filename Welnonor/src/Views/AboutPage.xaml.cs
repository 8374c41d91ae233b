/*
 * Shows a page bound to the app's view-model locator, with a FilterPage as its slide-over menu. A
 * filter-changed event opens or closes that menu through show and hide actions that this page
 * never assigns itself.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnonor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AboutPage : ContentPage, SlideOverKit.IMenuContainerPage
	{
	    bool _hasInitialized;

        protected Welnonor.ViewModels.AboutViewModel ViewModel => BindingContext as Welnonor.ViewModels.AboutViewModel;

		public Action ShowMenuAction { get; set; }
        public Action HideMenuAction { get; set; }

        public SlideOverKit.SlideMenuView SlideMenu { get; set; }

        FilterPage _filterPage = new FilterPage();

        public AboutPage ()
		{
            BindingContext = App.VmLocator.VmAbout;
            // The navigation bar is shown on every platform except Android.
            NavigationPage.SetHasNavigationBar(this, Device.RuntimePlatform != Device.Android);
			InitializeComponent ();

            SlideMenu = _filterPage;

		}

	    protected override void OnAppearing()
	    {
	        base.OnAppearing();
	        if (!_hasInitialized)
	        {
	            _hasInitialized = true;
	        }
	    }

	    private void OnFilterChanged(object sender, EventArgs e)
	    {
            Filter();
        }

        void Filter()
        {
            // Toggles the menu: an open menu is hidden and a closed one is shown; an unset action
            // makes the call do nothing.
            if (SlideMenu.IsShown)
            {
                HideMenuAction?.Invoke();
            }
            else
            {
                ShowMenuAction?.Invoke();

            }
        }

    }
}
