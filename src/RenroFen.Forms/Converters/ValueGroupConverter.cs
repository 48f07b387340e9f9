/*
 * Lets XAML nest several converters inside one, applied in the order they are listed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    /// <summary>
    /// Chains the converters it holds: each one converts what the one before gave.
    /// </summary>
    [ContentProperty(nameof(Converters))]
    public class ValueGroupConverter : IValueConverter
    {
        /// <summary>
        /// Because this list is the content property, converters written inside the element in XAML
        /// are added here in document order.
        /// </summary>
        public List<IValueConverter> Converters { get; } = new List<IValueConverter>();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // An empty list returns the input unchanged. Each converter receives the same target
            // type, parameter and culture. For example, two InverseBoolConverters in a row turn
            // true back into true.
            return Converters.Aggregate(value, (current, converter) => converter.Convert(current, targetType, parameter, culture));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
