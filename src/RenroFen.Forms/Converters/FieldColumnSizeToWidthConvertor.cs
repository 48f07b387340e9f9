/*
 * Turns a field's column count into a width of 2 plus 4 per column.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    public class FieldColumnSizeToWidthConvertor : IValueConverter
    {
        private const int ConstantDefaultWidth = 2;
        private const int ConstantColumnWidth = 4;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed int or the cast throws; 3 columns give 2 + 3 × 4 = 14.
            var computedWidth = (int)value;
            return ConstantDefaultWidth + computedWidth * ConstantColumnWidth;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
