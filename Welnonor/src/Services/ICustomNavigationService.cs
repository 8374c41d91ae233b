/*
 * Extends MvvmLight's INavigationService with Xamarin.Forms page operations: current page, go to
 * root, push a page, go back.
 */
using GalaSoft.MvvmLight.Views;
using Xamarin.Forms;

namespace Welnonor.Services
{
    public interface ICustomNavigationService : INavigationService
    {
        Page CurrentPage();
        void NavigateToRootAsync();
        void NavigateTo(Page page);
        void NavigateBackAsync();
    }
}
