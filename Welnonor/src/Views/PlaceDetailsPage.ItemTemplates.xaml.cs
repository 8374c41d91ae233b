/*
 * Builds item templates for PlaceDetailsPage: cached images filling their bounds and bound to
 * ThumbUri, and review views wrapped in cells.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Welnonor.Views
{
    public partial class PlaceDetailsPage : ContentPage
    {
        private DataTemplate ImageItemTemplate
        {
            get
            {
                // Each get returns a new DataTemplate, whose factory makes a fresh view for every
                // item.
                return new DataTemplate(() =>
                {
                    var image = new CachedImage
                    {
                        Aspect = Aspect.AspectFill
                    };
                    image.SetBinding(CachedImage.SourceProperty, "ThumbUri");
                    return image;
                });
            }
        }

        private DataTemplate ReviewItemTemplate
        {
            get
            {
                return new DataTemplate(() =>
                {
                    // Returns a cell rather than a bare view like the image template does.
                    return new ViewCell
                    {
                        View = new Templates.ReviewOnPlaceItemTemplate()
                    };
                });
            }
        }
    }
}
