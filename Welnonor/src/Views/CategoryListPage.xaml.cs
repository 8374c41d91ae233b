/*
 * Shows the categories under a given parent, loading them on first appearance and whenever the
 * search text is cleared.
 */
using System;
using Welnonor.Core.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnonor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoryListPage : ContentPage
    {
        bool _hasInitialized;

        protected Welnonor.ViewModels.CategoryViewModel ViewModel => BindingContext as Welnonor.ViewModels.CategoryViewModel;

        public CategoryListPage(int parentCategoryId)
        {
            // Must come before the next line, because ViewModel casts BindingContext and would be
            // null until it is set.
            BindingContext = App.VmLocator.VmCategory;
            ViewModel.ParentCategoryId = parentCategoryId;
            InitializeComponent();

            search.TextChanged += async (sender, e) => {
                // Clearing the search box reloads the full list.
                if (e.NewTextValue.IsEmpty())
                    await ViewModel.LoadDataAsync();
            };
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            if (!_hasInitialized)
            {
                // Set before awaiting so that later appearances of the page skip the reload.
                _hasInitialized = true;
                await ViewModel.LoadDataAsync();
            }
        }
    }
}
