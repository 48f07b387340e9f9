using System;
using System.Globalization;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    /// <summary>
    /// From the module count of the product being moved and whether a free slot is selected: the
    /// selected slot is as wide as that product, any other slot one module (60) wide.
    /// </summary>
    public class PlaceholderModuleWidthConverter : IMultiValueConverter
    {
        private const double ConstantModuleWidth = 60;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values.Length > 1 && values[0] is decimal modules && values[1] is bool isSelected && isSelected
                ? (double)modules * ConstantModuleWidth
                : ConstantModuleWidth;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
