using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    /// <summary>
    /// Gives true for a collection that holds at least one item.
    /// </summary>
    public class AnyToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is IEnumerable items && items.GetEnumerator().MoveNext();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
