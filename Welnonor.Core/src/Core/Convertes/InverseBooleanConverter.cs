/*
 * Negates a bound boolean in both directions; any value that is not a bool, null included, counts
 * as false and so converts to true.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Welnonor.Core.Convertes
{
    /// <summary>
    /// Turns true into false and back, both ways.
    /// </summary>
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool && (bool)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool && (bool)value);
        }
    }
}
