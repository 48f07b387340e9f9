/*
 * Convert maps a boolean to one of two bindable strings. ProvideValue returns the same instance,
 * so each place the extension is written gets its own converter with its own texts. ConvertBack
 * throws, so the converter serves one-way bindings only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Helpers
{
    /// <summary>
    /// Gives TrueValue while a download runs, FalseValue otherwise. Both are bindable so that
    /// translated texts can be bound to them. Used inline as a markup extension.
    /// </summary>
    public class BoolToDownloadStatusConverter : BindableObject, IValueConverter, IMarkupExtension<IValueConverter>
    {
        /// <summary>
        /// No default value is given, so a text left unset converts to null.
        /// </summary>
        public static readonly BindableProperty TrueValueProperty = BindableProperty.Create(nameof(TrueValue), typeof(string), typeof(BoolToDownloadStatusConverter));

        public static readonly BindableProperty FalseValueProperty = BindableProperty.Create(nameof(FalseValue), typeof(string), typeof(BoolToDownloadStatusConverter));

        public string TrueValue
        {
            get => (string)GetValue(TrueValueProperty);
            set => SetValue(TrueValueProperty, value);
        }

        public string FalseValue
        {
            get => (string)GetValue(FalseValueProperty);
            set => SetValue(FalseValueProperty, value);
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything other than a boxed true, including null or a value that is not a bool,
            // yields FalseValue.
            return value is bool isRunning && isRunning ? TrueValue : FalseValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public IValueConverter ProvideValue(IServiceProvider serviceProvider) => this;

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => this;
    }
}
