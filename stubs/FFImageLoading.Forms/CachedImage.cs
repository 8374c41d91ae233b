// Stand-in for FFImageLoading.Forms (CachedImage): a plain Forms Image with the extra members the
// app's XAML and code set; no caching, fading or downsampling happens.
using System.Collections.Generic;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public static readonly BindableProperty LoadingPlaceholderProperty =
            BindableProperty.Create(nameof(LoadingPlaceholder), typeof(ImageSource), typeof(CachedImage));

        public static readonly BindableProperty ErrorPlaceholderProperty =
            BindableProperty.Create(nameof(ErrorPlaceholder), typeof(ImageSource), typeof(CachedImage));

        /// <summary>Shown while Source loads (never, here: nothing loads).</summary>
        public ImageSource LoadingPlaceholder
        {
            get { return (ImageSource)GetValue(LoadingPlaceholderProperty); }
            set { SetValue(LoadingPlaceholderProperty, value); }
        }

        /// <summary>Shown when Source fails to load.</summary>
        public ImageSource ErrorPlaceholder
        {
            get { return (ImageSource)GetValue(ErrorPlaceholderProperty); }
            set { SetValue(ErrorPlaceholderProperty, value); }
        }

        public bool FadeAnimationEnabled { get; set; }

        public bool DownsampleToViewSize { get; set; }

        /// <summary>Transformations applied to the picture, in order (XAML adds to this list).</summary>
        public List<ITransformation> Transformations { get; set; } = new List<ITransformation>();
    }
}
