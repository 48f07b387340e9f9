/*
 * Compares a double binding value with a constant taken from the converter parameter and returns
 * the bool result.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    public class ComparisonConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var invariantFormatProvider = new NumberFormatInfo();
            invariantFormatProvider.NegativeSign = "-";
            // The parameter has the form "constant;operator", for example "-1.5;<". A new
            // NumberFormatInfo uses '.' as the decimal separator whatever the current culture.
            var arguments = ((string)parameter).Split(';');
            var constant = double.Parse(arguments[0], invariantFormatProvider);

            // Any unrecognized operator falls through to equality.
            switch (arguments[1])
            {
                case "<":
                    return (double)value < constant;

                case ">":
                    return (double)value > constant;

                case "!=":
                    return (double)value != constant;

                case "==":
                default:
                    return (double)value == constant;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
