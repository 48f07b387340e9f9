using System;
using RenroFen.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.MarkupExtensions
{
    /// <summary>
    /// Binds to the translation of Text in AppResources through Translator, so the text follows
    /// the current language.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension<BindingBase>
    {
        public string Text { get; set; }

        public BindingBase ProvideValue(IServiceProvider serviceProvider)
        {
            return new Binding($"[{Text}]", BindingMode.OneWay, source: Translator.Instance);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
