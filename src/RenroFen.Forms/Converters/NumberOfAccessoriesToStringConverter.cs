/*
 * Turns a positive accessory count into a label made from the count and the accessories title.
 */
using System;
using System.Globalization;
using Message.Portable.Resources;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    /// <summary>
    /// Words a number of vision accessories; none gives no text.
    /// </summary>
    public class NumberOfAccessoriesToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // For example, 3 gives "3 " followed by the title resource. Zero, negative numbers,
            // null and values that are not a boxed int give null, so no text shows.
            return value is int numberOfAccessories && numberOfAccessories > 0
                ? $"{numberOfAccessories} {AppResources.VisionAccessoriesScreenTitle}"
                : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
