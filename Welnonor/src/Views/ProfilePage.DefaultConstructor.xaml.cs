/*
 * Gives the partial ProfilePage a parameterless constructor that builds its XAML-defined interface
 * through InitializeComponent.
 */
using Welnonor.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnonor.Views
{
    public partial class ProfilePage
    {
        public ProfilePage()
        {
            InitializeComponent();
        }
    }
}
