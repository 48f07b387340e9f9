using System;
using System.Globalization;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    /// <summary>
    /// Gives true when the number is above the parameter (0 without one): a count that holds items,
    /// or an id that is not the -1 of a "see all" item.
    /// </summary>
    public class IntToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var limit = parameter == null ? 0 : System.Convert.ToInt32(parameter, CultureInfo.InvariantCulture);
            return value != null && System.Convert.ToInt32(value, CultureInfo.InvariantCulture) > limit;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
