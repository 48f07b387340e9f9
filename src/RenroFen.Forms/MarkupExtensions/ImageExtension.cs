/*
 * Turns an image name written in XAML into an ImageSource through Xamarin.Forms'
 * ImageSourceConverter, so markup can give the name as content.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.MarkupExtensions
{
    // You exclude the 'Extension' suffix when using in Xaml markup
    [ContentProperty("ImageName")]
    public class ImageExtension : IMarkupExtension
    {
        public string ImageName { get; set; }

        public ImageSource ProvideValue(IServiceProvider serviceProvider)
        {
            // A new converter is created on each call, so no state carries over between uses.
            var imageSourceConverter = new ImageSourceConverter();

            return (ImageSource)imageSourceConverter.ConvertFromInvariantString(ImageName);
        }

        /// <summary>
        /// This explicit interface implementation serves the XAML loader's untyped call, while code
        /// can use the typed overload above.
        /// </summary>
        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
