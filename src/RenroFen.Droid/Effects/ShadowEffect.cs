/*
 * Gives the native view an elevation of 10, which Android draws as a shadow, when the effect
 * attaches and again each time the element's width or height changes.
 */
using AndroidX.Core.View;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Effects
{
    public class ShadowEffect : PlatformEffect
    {
        protected override void OnElementPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnElementPropertyChanged(args);
            // Re-applying on size changes keeps the elevation on a view resized after it was
            // attached.
            if (args.PropertyName == VisualElement.HeightProperty.PropertyName
                || args.PropertyName == VisualElement.WidthProperty.PropertyName)
            {
                this.UpdateElevation();
            }
        }

        protected override void OnAttached()
        {
            this.UpdateElevation();
        }

        protected override void OnDetached()
        {
        }

        private void UpdateElevation()
        {
            try
            {
                var control = this.Container ?? this.Control;
                // The elevation value is in pixels; any exception here is swallowed, leaving the
                // view without the elevation.
                ViewCompat.SetElevation(control, 10);
            }
            catch { }
        }
    }
}
