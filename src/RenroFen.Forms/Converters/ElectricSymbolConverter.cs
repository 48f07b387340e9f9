/*
 * Resolves an electric symbol SVG image from either a symbol file name or a rail product group.
 * For a group, the symbol of its first product is used.
 */
using System;
using System.Globalization;
using System.Linq;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using FFImageLoading.Svg.Forms;
using MvvmCross;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    public class ElectricSymbolConverter : IValueConverter
    {
        private readonly ILocalImageService _imageService;

        public ElectricSymbolConverter()
        {
            // The image service is resolved from the MvvmCross container when the converter is
            // constructed, so that service must be registered before the converter is created.
            this._imageService = Mvx.IoCProvider.Resolve<ILocalImageService>();
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;            

            var elecSymbolName = value as string;

            // A group with no products, or whose first entry has no product, gives a null name and
            // so a null image. A value of any other type also ends as null.
            if (value is IRailProductGroup railProductGroup)
            {
                elecSymbolName = railProductGroup.RailProducts.FirstOrDefault()?.Product?.ElectricSymbolFileName;
            }

            if (string.IsNullOrWhiteSpace(elecSymbolName))
                return null;

            return SvgImageSource.FromFile(_imageService.GetFileName(elecSymbolName, _imageService.Symbol));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
