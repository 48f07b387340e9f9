/*
 * Maps a FluentValidation severity to the view's validation state: Warning and Error map to their
 * own states, everything else to Undefined.
 */
using System;
using System.Globalization;
using FluentValidation;
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    public class SeverityToValidationStateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Severity severity)
            {
                switch (severity)
                {
                    case Severity.Warning:
                        return ValidationState.Warning;
                    // Error is shown as Error state, and Info or any other severity as None.
                    case Severity.Error:
                        return ValidationState.Error;
                    default:
                        // Info, and any severity other than Warning and Error, lands here.
                        return ValidationState.Undefined;
                }
            }

            // Values that are not a Severity, including null, are also Undefined.
            return ValidationState.Undefined;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
