/*
 * Builds the row and image views for the profile page's data templates, with one nested loader per
 * template, and each LoadDataTemplate call returning a fresh view. The thumbnail loader binds a
 * cached image to the item's ThumbUri; the following loader adds a swipe or long-press Remove
 * action wired back to the page; the account loader wraps the shared account item view in a plain
 * cell.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using Welnonor.Extensions;
using Welnonor.Views.Templates;

namespace Welnonor.Views
{
    public partial class ProfilePage : ContentPage
    {
        private sealed class ThumbImageTemplateLoader
        {
            internal object LoadDataTemplate()
            {
                var image = new CachedImage();
                // With no explicit source, this resolves against the row item set as the image's
                // binding context.
                image.SetBinding(CachedImage.SourceProperty, new Binding("ThumbUri"));
                return image;
            }
        }

        private sealed class FollowingTemplateLoader
        {
            internal object[] parentValues;
            internal ProfilePage root;

            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();
                // root must be assigned before this runs; each new cell reports its context
                // changes to the page.
                cell.BindingContextChanged += root.ViewCell_OnBindingContextChanged;

                var removeItem = new ToolbarItem();
                var removeText = new TranslateExtension { Text = "Remove" };
                removeItem.Text = (string)removeText.ProvideValue(null);
                removeItem.Icon = "ic_delete_white_24dp.png";
                // The command comes from the page element named ThisPage, because the cell's own
                // context is the row item, not the page's view model.
                removeItem.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.DeleteFollowingCommand", source: root.FindByName<object>("ThisPage")));
                // Passes the row item itself, so the command knows which followed account to
                // remove.
                removeItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));

                cell.ContextActions.Add(removeItem);
                cell.View = new AccountItemTemplate();
                return cell;
            }
        }

        private sealed class AccountTemplateLoader
        {
            internal object[] parentValues;
            internal ProfilePage root;

            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();
                cell.View = new AccountItemTemplate();
                return cell;
            }
        }
    }
}
