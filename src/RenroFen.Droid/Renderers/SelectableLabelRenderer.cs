/*
 * Makes SelectableLabel text selectable on Android. Once the base renderer has created the
 * TextView, it is enabled, made focusable and long-clickable, and given text selection, so a long
 * press selects text for copying.
 */
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using AndroidTextView = Android.Widget.TextView;
using Label = Xamarin.Forms.Label;
using Android.Content;

[assembly: Xamarin.Forms.ExportRenderer(typeof(RenroFen.Forms.CustomControls.SelectableLabel), typeof(RenroFen.Droid.Renderers.SelectableLabelRenderer))]

namespace RenroFen.Droid.Renderers
{
    public class SelectableLabelRenderer : LabelRenderer
    {
        public SelectableLabelRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            // Control is null when no native view exists yet, for example on detach.
            if (Control == null) return;
            Control.Enabled = true;
            Control.Focusable = true;
            Control.LongClickable = true;
            Control.SetTextIsSelectable(true);
        }
    }
}
