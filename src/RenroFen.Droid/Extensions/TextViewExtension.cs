/*
 * Helpers for TextViews: a name to use when binding text given as HTML, and a way to color text by
 * enabled state, black when enabled and a gray color resource when disabled.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content.Resources;
using RenroFen.Droid.Bindings;

namespace RenroFen.Droid.Extensions
{
    public static class TextViewExtension
    {
        /// <summary>
        /// Names the binding of the text view's text given as HTML, as in
        /// For(v => v.Label.BindableTextWithHtml()).
        /// </summary>
        public static string BindableTextWithHtml(this TextView textView) => TextViewHtmlTargetBinding.BindingName;

        public static void SetTextColorForState(this TextView textView, bool enabled)
        {
            Context context = textView.Context;
            // Only the disabled color needs the view's context, to resolve the color resource; it
            // is looked up with a null theme.
            Color color = enabled ? GetColorForEnabled() : GetColorForDisabled(context);

            textView.SetTextColor(color);
        }

        private static Color GetColorForDisabled(Context context)
        {
            return new Color(ResourcesCompat.GetColor(context.Resources, Resource.Color.mine_dark_gray, null));
        }

        private static Color GetColorForEnabled()
        {
            return Color.Black;
        }
    }
}
