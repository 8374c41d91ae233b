/*
 * Adds a nullable date and a placeholder text to DatePicker. Picking a date copies it into
 * NullableDate, and giving NullableDate a value moves the picker's Date to it, so the two stay in
 * step in both directions.
 */
using System;
using Xamarin.Forms;

namespace Welnonor.Controls
{
    /// <summary>
    /// Date picker whose date may be empty: NullableDate follows the picked date, and the
    /// placeholder stands in while it is null.
    /// </summary>
    public class ExtendedDatePickerView : DatePicker
    {
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(ExtendedDatePickerView), string.Empty);
        /// <summary>
        /// The binding defaults to TwoWay, so a date the user picks is written back to whatever
        /// NullableDate is bound to.
        /// </summary>
        public static readonly BindableProperty NullableDateProperty = BindableProperty.Create(nameof(NullableDate), typeof(DateTime?), typeof(ExtendedDatePickerView), null, BindingMode.TwoWay, propertyChanged: OnNullableDateChanged);

        public ExtendedDatePickerView()
        {
            DateSelected += (sender, e) => NullableDate = e.NewDate;
        }

        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }

        public DateTime? NullableDate
        {
            get { return (DateTime?)GetValue(NullableDateProperty); }
            set { SetValue(NullableDateProperty, value); }
        }

        static void OnNullableDateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var date = (DateTime?)newValue;
            // Null is skipped because Date cannot hold null; clearing NullableDate leaves the
            // previous Date in place.
            if (date.HasValue)
                ((ExtendedDatePickerView)bindable).Date = date.Value;
        }
    }
}
