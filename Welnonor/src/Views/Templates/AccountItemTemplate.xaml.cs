/*
 * Code-behind for a reusable content view whose XAML layout is compiled at build time.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnonor.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountItemTemplate : ContentView
    {
        public AccountItemTemplate()
        {
            // Builds the child elements declared in the markup; without this call the view renders
            // empty.
            InitializeComponent();
        }
    }
}
