using System;
using System.Globalization;
using Xamarin.Forms;

namespace Welnonor.Core.Convertes
{
    /// <summary>
    /// Shows an image address, or the image named by the parameter when the address is blank.
    /// </summary>
    public class BlankImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var source = value as string;
            if (string.IsNullOrWhiteSpace(source))
                source = parameter as string;
            return string.IsNullOrWhiteSpace(source) ? null : (ImageSource)source;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
