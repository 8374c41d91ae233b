/*
 * Value converter that takes a list tap event's arguments and yields the tapped item, so a binding
 * receives the item itself; converting back is not supported.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Welnonor.Core.Convertes
{
    public class ItemTappedEventArgsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var args = value as ItemTappedEventArgs;
            // A null value also fails this check and throws.
            if (args == null)
            {
                throw new ArgumentException("Expected ItemTappedEventArgs as value", "value");
            }
            return args.Item;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
