/*
 * Binds a label through the translate markup extension and checks that its text equals the
 * resource of the given key.
 */
using Message.Portable.Resources;
using RenroFen.Forms.MarkupExtensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xunit;

namespace RenroFen.Tests.Forms
{
    // Translator is shared: the app start's culture change must not reach this label.
    [Collection("Mvx")]
    public class TranslateExtensionTests
    {
        [Fact]
        public void ATranslatedTextShowsTheResourceOfItsKey()
        {
            var label = new Label();

            // ProvideValue is called with no service provider and returns a binding, which the
            // label applies at once.
            label.SetBinding(Label.TextProperty, ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = nameof(AppResources.GlobalValidate) }).ProvideValue(null));

            // The non-empty check keeps the test from passing when both sides are empty.
            Assert.False(string.IsNullOrEmpty(label.Text));
            Assert.Equal(AppResources.GlobalValidate, label.Text);
            label.RemoveBinding(Label.TextProperty);
        }
    }
}
