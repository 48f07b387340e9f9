/*
 * Combines multiple bindings with a logical OR. It returns true as soon as any value is the bool
 * true, and false otherwise.
 */
using System;
using System.Linq;
using System.Globalization;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    public class MultiOrTrueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A target type that cannot take a bool gives false.
            if (values is null || !targetType.IsAssignableFrom(typeof(bool)))
            {
                return false;
            }

            // Non-bool values are skipped. An empty array, or one with no true bool, falls through
            // to false.
            bool? res = null;

            foreach (object value in values)
            {
                if (value is bool b)
                {
                    res = b;
                }

                if (res == true)
                {
                    return true;
                }
            }

            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Only true can be pushed back, as true for every target. False or a target that
            // cannot take a bool returns null.
            if (value is bool b && targetTypes.All(t => t.IsAssignableFrom(typeof(bool))))
            {
                if (b)
                {
                    return targetTypes.Select(t => (object)true).ToArray();
                }
            }

            return null;
        }
    }
}
