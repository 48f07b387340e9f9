using System;
using System.Globalization;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    /// <summary>
    /// Gives the embedded SVG resource URI of an image name; no name gives null.
    /// </summary>
    public class SvgFileNameToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is string fileName && fileName.Length > 0 ? "resource://RenroFen.Forms.SVG." + fileName + ".svg?assembly=RenroFen.Forms" : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
