/*
 * Reports whether a value is null, or whether a string is empty. A parameter of "true" inverts the
 * result.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    public class ObjectNullityToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // bool.Parse accepts only "true" or "false" in any case. Any other string throws a
            // FormatException, and a non-string parameter fails the cast.
            bool mustReverse = parameter != null && bool.Parse((string)parameter);
            // A string of spaces is not empty, so it counts as a value.
            if (value is string str)
            {
                if (string.IsNullOrEmpty(str))
                {
                    if (mustReverse)
                    {
                        return false;
                    }

                    return true;
                }
            }
            else
            {
                if (mustReverse)
                {
                    return value != null;
                }

                return value == null;
            }

            if (mustReverse)
            {
                return true;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
