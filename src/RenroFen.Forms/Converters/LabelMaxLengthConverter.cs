/*
 * Shortens a string to a maximum length and appends "..."; non-string values pass through
 * unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    public class LabelMaxLengthConverter : IValueConverter
    {
        private const int ConstantDefaultMaxLength = 15;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is string label))
            {
                return value;
            }

            int maxLength = ConstantDefaultMaxLength;

            if (parameter is string maxLengthParameter)
            {
                // A parameter that is missing, not a string or not a number keeps the default of
                // 15.
                if (int.TryParse(maxLengthParameter, out int maxLengthParameterValue))
                {
                    maxLength = maxLengthParameterValue;
                }
            }

            if (label.Length > maxLength)
            {
                // For example, an 18-character label with the default limit returns its first 15
                // characters plus "...", 18 characters in all.
                return label.Substring(0, maxLength) + "...";
            }

            return label;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
