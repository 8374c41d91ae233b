using Welnonor.Core;
using Welnonor.Core.Logic;
using Welnonor.Core.Logic.DTO;
using Welnonor.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnonor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage
    {
        /// <summary>
        /// Constructor holds no logic; bindings and row templates are defined in ProfilePage.xaml.
        /// </summary>
        public ProfilePage()
        {
            // Must run first so the XAML-declared resources and bindings exist before use.
            InitializeComponent();
        }
    }
}
