/*
 * Gives the bottom area its full height only when the content overflows its parent by less than
 * that height; otherwise it returns a near-zero height.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    public class BottomContentHeightConverter : IMultiValueConverter
    {
        public bool IsTopContentIncluded { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double contentHeight = 0;
            double bottomContentHeight = 0;
            double parentHeight = 0;

            // Any missing input yields 0. The array must hold the parent height, content height
            // and bottom height, in that order, each boxed as a double.
            if (values == null || values[0] == null || values[1] == null || values[2] == null)
            {
                return 0;
            }

            parentHeight = (double)values[0];  //Parent height
            // With IsTopContentIncluded set, the bottom height is added to the content height
            // before the comparison.
            contentHeight = IsTopContentIncluded ? (double)values[1] + (double)values[2] : (double)values[1];
            bottomContentHeight = (double)values[2]; // BottomContentHeight

            // For example, parent 600, content 650 and bottom 100 overflow by 50, which is less
            // than 100, so 100 is returned; content 750 overflows by 150 and gives 0.1.
            if (contentHeight > parentHeight && (contentHeight - parentHeight) < bottomContentHeight)
            {
                return bottomContentHeight;
            }
            else
            {
                return 0.1;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
