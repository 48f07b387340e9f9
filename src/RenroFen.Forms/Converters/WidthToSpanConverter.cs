/*
 * Converts an available width into a column span count of at least 1, using PictureWidth as the
 * width of one column.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    public class WidthToSpanConverter : IValueConverter
    {
        public int PictureWidth { get; set; } = 122;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Forms reports -1 before layout, so an unmeasured view gets one column.
            if ((double)value == -1)
            {
                return 1;
            }

            // For example, 400 / 122 floors to 3, while 100 floors to 0 and is raised to 1.
            return Math.Max(1, (int)Math.Floor((double)value / PictureWidth));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
