/*
 * Turns a rail count into one of three resource labels, choosing the label by the count.
 */
using System;
using System.Globalization;
using Message.Portable.Resources;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    /// <summary>
    /// Words a number of rails as NumberOfProductsToStringConverter words products.
    /// </summary>
    public class NumberOfRailsToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a boxed int gives null, so no label shows. This includes null,
            // a long and a string.
            if (!(value is int numberOfRails))
            {
                return null;
            }

            // 0 and 1 each have their own text. Every other value, including negative numbers,
            // goes before the plural label, so 4 gives "4 " followed by that label.
            switch (numberOfRails)
            {
                case 0:
                    return AppResources.ProjectPropertiesScreenLabelNoRails;
                case 1:
                    return AppResources.ProjectPropertiesScreenLabelOneRail;
                default:
                    return $"{numberOfRails} {AppResources.ProjectPropertiesScreenLabelNumberOfRails}";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
