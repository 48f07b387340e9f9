/*
 * Alternates a bool by an item's position in the CollectionView passed as the parameter: even
 * positions give true and odd ones give false.
 */
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    public class IndexToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var itemsView = parameter as CollectionView;
            bool result = true;

            // Without a view or an items source, the result stays true. Otherwise each call
            // enumerates the whole source into a new list.
            if (itemsView != null && itemsView.ItemsSource != null)
            {
                var items = itemsView.ItemsSource.Cast<Object>().ToList();

                int index = items.IndexOf(value);

                // IndexOf compares items with Equals. An item missing from the list gives -1, and
                // -1 % 2 is -1, so the result is false.
                if (index % 2 == 0)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
