/*
 * Turns a bool into a one-item FFImageLoading transformation list that tints an image with a solid
 * colour. True selects the enabled colour and false selects the disabled colour.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using FFImageLoading.Transformations;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    public class IsEnabledToTintTransformationConverter : IValueConverter
    {
        private const string ConstantIsEnabledTintColor = "#FF6B02";
        private const string ConstantIsDisabledTintColor = "#4A4A4A";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool isEnabled)
            {
                return new List<FFImageLoading.Work.ITransformation>()
                {
                    new TintTransformation() { EnableSolidColor = true, HexColor = isEnabled ? ConstantIsEnabledTintColor : ConstantIsDisabledTintColor },
                };
            }

            // Any value that is not a bool, including null, gets the disabled tint.
            return new List<FFImageLoading.Work.ITransformation>()
            {
                new TintTransformation() { EnableSolidColor = true, HexColor = ConstantIsDisabledTintColor },
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The reverse direction returns false whatever the input.
            return false;
        }
    }
}
