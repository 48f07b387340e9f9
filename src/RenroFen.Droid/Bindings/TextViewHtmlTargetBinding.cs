using Android.Text;
using Android.Widget;
using MvvmCross.Binding.Bindings.Target;

namespace RenroFen.Droid.Bindings
{
    /// <summary>
    /// Shows a text given as HTML in a text view, formatted; Setup registers it under BindingName.
    /// </summary>
    public class TextViewHtmlTargetBinding : MvxTargetBinding<TextView, string>
    {
        public const string BindingName = "TextWithHtml";

        public TextViewHtmlTargetBinding(TextView target) : base(target)
        {
        }

        protected override void SetValue(string value)
        {
            Target.TextFormatted = Html.FromHtml(value ?? string.Empty, FromHtmlOptions.ModeLegacy);
        }
    }
}
