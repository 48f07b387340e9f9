using System;
using System.Globalization;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    /// <summary>
    /// From quantity, minimum and enabled state: true while an enabled quantity can still go down.
    /// </summary>
    public class CompareWithMinValueToBoolConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values.Length > 2 && values[0] is int quantity && values[1] is int minimum && values[2] is bool isEnabled
                && isEnabled && quantity > minimum;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
