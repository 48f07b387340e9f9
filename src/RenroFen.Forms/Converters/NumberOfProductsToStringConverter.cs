/*
 * Formats a product count as localized text. IsPlusSignPrepended switches the zero text and adds a
 * "+ " prefix to other counts.
 */
using System;
using System.Globalization;
using Message.Portable.Resources;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    public class NumberOfProductsToStringConverter : IValueConverter
    {
        public bool IsPlusSignPrepended { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int numberOfProducts = -1;

            // Non-int values, including null, produce no text.
            if (!(value is int v))
            {
                return null;
            }

            numberOfProducts = v;

            string plusSign = IsPlusSignPrepended ? "+ " : string.Empty;

            // With the flag set, 0 gives the no-product-added-yet text without a prefix. 1 gives
            // "+ " plus the one-product text, and 7 gives "+ 7 " plus the products label. Negative
            // counts also fall to the default case.
            switch (numberOfProducts)
            {
                case 0:
                    return IsPlusSignPrepended ? AppResources.ProjectPropertiesScreenLabelNoProductAddedYet : AppResources.ProjectPropertiesScreenLabelNoProducts;
                case 1:
                    return plusSign + AppResources.ProjectPropertiesScreenLabelOneProduct;
                default:
                    return $"{plusSign}{numberOfProducts} {AppResources.ProjectPropertiesScreenLabelNumberOfProducts}";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
