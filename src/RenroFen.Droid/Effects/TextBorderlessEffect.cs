/*
 * Clears the native control's background, which on Android text inputs also removes the underline,
 * and declares the resolution group name that Forms puts before the effect names in this assembly.
 */
using Android.Graphics.Drawables;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ResolutionGroupName("RenroFen.Framework")]

namespace RenroFen.Droid.Effects
{
    public class TextBorderlessEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            Control.Background = null;
        }

        protected override void OnDetached()
        {
        }
    }
}
