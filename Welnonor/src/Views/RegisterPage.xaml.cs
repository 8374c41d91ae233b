using System;
using Welnonor.Models;
using Welnonor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnonor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterPage : ContentPage
    {
        protected AuthenticationViewModel ViewModel => BindingContext as AuthenticationViewModel;

        public RegisterPage()
        {
            BindingContext = App.VmLocator.VmAuthentication;
            NavigationPage.SetHasNavigationBar(this, false);

            // The view model is shared with the login page, so each visit starts a new form.
            ViewModel.Registration = new AccountRegistrationModel { DateOfBirth = DateTime.Today };

            InitializeComponent();
        }
    }
}
