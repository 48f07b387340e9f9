/*
 * Maps a grouped flag to one of two margins set from XAML. Any value that is not the bool true
 * counts as not grouped.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    /// <summary>
    /// Gives ExtraMarginValue while the pictures are grouped, DefaultMarginValue otherwise.
    /// </summary>
    public class BoolToPicturesMarginConverter : IValueConverter
    {
        /// <summary>
        /// Both margins stay a zero Thickness until they are set.
        /// </summary>
        public Thickness DefaultMarginValue { get; set; }

        public Thickness ExtraMarginValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // For example, true gives ExtraMarginValue, while false, null or the string "true"
            // give DefaultMarginValue.
            return value is bool isGrouped && isGrouped ? ExtraMarginValue : DefaultMarginValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
