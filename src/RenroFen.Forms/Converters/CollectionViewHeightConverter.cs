/*
 * Sizes a collection view from its item count: the number of rows is the count divided by the
 * cells per row, rounded up, multiplied by CellHeight. A null count gives 0.1.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    public class CollectionViewHeightConverter : IValueConverter
    {
        public int CellHeight { get; set; }

        public int NumberCellsPerRow { get; set; } = 1;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double collectionViewNewHeight = 0.1;

            if (value == null)
            {
                return collectionViewNewHeight;
            }

            // This is ceiling division: 7 items at 3 per row make 2 full rows plus 1, so the
            // height is 3 × CellHeight. NumberCellsPerRow must be nonzero because it is a divisor.
            collectionViewNewHeight = (((int)value % NumberCellsPerRow) == 0 ? ((int)value / NumberCellsPerRow) : (((int)value / NumberCellsPerRow) + 1)) * CellHeight;

            return collectionViewNewHeight;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
