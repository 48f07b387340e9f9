using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Helpers
{
    /// <summary>
    /// Gives the colour a value names (a colour or its text); without one, the application's colour
    /// resource named AttributeName. Used inline as a markup extension.
    /// </summary>
    public class AppColorConverter : IValueConverter, IMarkupExtension<IValueConverter>
    {
        public string AttributeName { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Color color)
                return color;
            if (value is string text && !string.IsNullOrEmpty(text))
                return new ColorTypeConverter().ConvertFromInvariantString(text);
            return AttributeName != null && Application.Current?.Resources.TryGetValue(AttributeName, out var resource) == true && resource is Color named
                ? named
                : Color.Default;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public IValueConverter ProvideValue(IServiceProvider serviceProvider) => this;

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => this;
    }
}
