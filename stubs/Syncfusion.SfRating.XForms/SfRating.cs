// Stand-in for Syncfusion.SfRating.XForms (SfRating, SfRatingSettings): a rating view whose Value
// binds two-way; the host shows Value out of ItemCount and sets it when the user rates.
using Xamarin.Forms;

namespace Syncfusion.SfRating.XForms
{
    public enum Precision
    {
        Standard,
        Half,
        Exact
    }

    public class SfRating : View
    {
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(double), typeof(SfRating), 0d, BindingMode.TwoWay);

        /// <summary>The rating, from 0 to ItemCount.</summary>
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>Number of stars.</summary>
        public int ItemCount { get; set; } = 5;

        public double ItemSize { get; set; }

        public Precision Precision { get; set; }

        /// <summary>When true the user cannot change Value.</summary>
        public bool ReadOnly { get; set; }

        public SfRatingSettings RatingSettings { get; set; }
    }

    /// <summary>Star colours; XAML places it among a layout's children, so it is a View.</summary>
    public class SfRatingSettings : View
    {
        public Color RatedFill { get; set; }

        public Color UnRatedFill { get; set; }
    }
}
