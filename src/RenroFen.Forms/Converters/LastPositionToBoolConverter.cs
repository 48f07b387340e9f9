/*
 * Returns true for every item except the last one of the list bound to the StackLayout or
 * CollectionView passed as parameter.
 */
using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    public class LastPositionToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            IList list;

            if (parameter is StackLayout)
            {
                list = (IList)BindableLayout.GetItemsSource(parameter as StackLayout);
            }
            else
            {
                list = (IList)(parameter as CollectionView).ItemsSource;
            }

            int index = list.IndexOf(value);
            // With 3 items, index 2 gives false and index 0 gives true. A value not found gives
            // -1, so it yields true, unless the list is empty, where Count - 1 is also -1.
            bool isLastPosition = index != list.Count - 1;

            if (isLastPosition)
            {
                return true;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
