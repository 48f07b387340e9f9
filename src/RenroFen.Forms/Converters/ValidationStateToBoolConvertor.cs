using System;
using System.Globalization;
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    /// <summary>
    /// Gives true for a state that has something to report (information, warning, error or
    /// requirement), so its banner shows; unset and valid give false.
    /// </summary>
    public class ValidationStateToBoolConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is ValidationState state && state != ValidationState.Undefined && state != ValidationState.Valid;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
