/*
 * Turns a banner name into an embedded-resource URI for a WebP image in the RenroFen.Forms
 * assembly. Converting back passes the value through unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    public class BannerImageToWebpStringPathConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var bannerName = (string)value;

            // A null or empty name gives null, so no URI is built with an empty resource name. A
            // value that is not a string makes the cast throw.
            if (string.IsNullOrEmpty(bannerName))
                return null;

            else            
            {
                return $"resource://RenroFen.Forms.Webp.{bannerName}?assembly=RenroFen.Forms";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
