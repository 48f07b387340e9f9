/*
 * Wraps a string of SVG markup in an image source. The string is parsed as SVG content, not opened
 * as a file path.
 */
using System;
using FFImageLoading.Svg.Forms;
using System.Globalization;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    public class SvgFileToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and non-string values produce no image source.
            return (value as string) is string svgContent ? SvgImageSource.FromSvgString(svgContent) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
