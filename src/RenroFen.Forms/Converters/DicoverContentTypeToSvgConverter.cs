/*
 * Chooses an embedded SVG icon URI for a numeric content type: 1 gives News, 2 gives Norms and 3
 * gives Trainings.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    public class DicoverContentTypeToSvgConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string svgPath = string.Empty;
            // Only a boxed int is matched. Other types, including long or enum values, and codes
            // outside 1 to 3 leave the path empty.
            if (value is int)
            {
                switch ((int)value)
                {
                    case 1:
                        svgPath = "resource://RenroFen.Forms.SVG.News.svg?assembly=RenroFen.Forms";
                        break;
                    case 2:
                        svgPath = "resource://RenroFen.Forms.SVG.Norms.svg?assembly=RenroFen.Forms";
                        break;
                    case 3:
                        svgPath = "resource://RenroFen.Forms.SVG.Trainings.svg?assembly=RenroFen.Forms";
                        break;
                }
            }
            // When nothing matches, an empty string is returned rather than null.
            return svgPath;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
