/*
 * Uses the standard Android label renderer for every Forms Label, but any exception thrown while
 * attaching or replacing the element is caught and discarded instead of propagating out of
 * OnElementChanged.
 */
using Android.Content;
using Xamarin.Forms.Platform.Android;
using Label = Xamarin.Forms.Label;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Label), typeof(RenroFen.Droid.Renderers.CustomLabelRenderer))]

namespace RenroFen.Droid.Renderers
{
    public class CustomLabelRenderer : LabelRenderer
    {
        public CustomLabelRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> elementEventArgs)
        {
            try
            {
                base.OnElementChanged(elementEventArgs);
            }
            catch
            {
                // ignored
            }
        }
    }
}
