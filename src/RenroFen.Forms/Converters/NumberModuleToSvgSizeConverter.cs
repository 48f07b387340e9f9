using System;
using System.Globalization;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    /// <summary>
    /// Gives the drawn width of a product from its number of modules, one module being 60 wide as
    /// on the Android rail. No value gives 0.
    /// </summary>
    public class NumberModuleToSvgSizeConverter : IValueConverter
    {
        private const double ConstantModuleWidth = 60;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? 0d : System.Convert.ToDouble(value, CultureInfo.InvariantCulture) * ConstantModuleWidth;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
