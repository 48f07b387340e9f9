/*
 * Caches app color resources in static properties so that code without a Context can use them.
 * InitializeColors must run with a Context before any property is read. Until then each
 * ColorStateList property is null and each Color property holds the struct's default value. Most
 * colors come in two forms, a ColorStateList and a plain Color, but dark_blue exists only as a
 * state list and light_blue only as a plain Color. The setters are private, so InitializeColors is
 * the only writer, and calling it again overwrites every value.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;
using Xamarin.Forms;

namespace RenroFen.Droid.Resources
{
    public static class Colors
    {
        public static ColorStateList StateLightGrey { get; private set; }
        public static Color LightGrey { get; private set; }

        public static ColorStateList StateSmokeGrey { get; private set; }
        public static Color SmokeGrey { get; private set; }

        public static ColorStateList StateMediumGrey { get; private set; }
        public static Color MediumGrey { get; private set; }

        public static ColorStateList StateDarkGrey { get; private set; }
        public static Color DarkGrey { get; private set; }

        public static ColorStateList StateDarkBlue { get; private set; }

        public static ColorStateList StateRed { get; private set; }
        public static Color Red { get; private set; }

        public static ColorStateList StateWhite { get; private set; }
        public static Color White { get; private set; }

        public static Color LightBlue { get; private set; }

        /// <summary>
        /// ContextCompat picks the platform call that fits the running API level, so these lookups
        /// also work on older devices.
        /// </summary>
        public static void InitializeColors(Context context)
        {
            StateLightGrey = ContextCompat.GetColorStateList(context, Resource.Color.light_grey);
            StateSmokeGrey = ContextCompat.GetColorStateList(context, Resource.Color.smoke_grey);
            StateMediumGrey = ContextCompat.GetColorStateList(context, Resource.Color.medium_grey);
            StateDarkGrey = ContextCompat.GetColorStateList(context, Resource.Color.dark_grey);
            StateDarkBlue = ContextCompat.GetColorStateList(context, Resource.Color.dark_blue);
            StateRed = ContextCompat.GetColorStateList(context, Resource.Color.red);
            StateWhite = ContextCompat.GetColorStateList(context, Resource.Color.white);

            // GetColor returns a packed ARGB int, and new Color(int) wraps it in the
            // Android.Graphics.Color struct that is aliased at the top of the file.
            LightGrey = new Color(ContextCompat.GetColor(context, Resource.Color.light_grey));
            SmokeGrey = new Color(ContextCompat.GetColor(context, Resource.Color.smoke_grey));
            MediumGrey = new Color(ContextCompat.GetColor(context, Resource.Color.medium_grey));
            DarkGrey = new Color(ContextCompat.GetColor(context, Resource.Color.dark_grey));
            Red = new Color(ContextCompat.GetColor(context, Resource.Color.red));
            White = new Color(ContextCompat.GetColor(context, Resource.Color.white));
            LightBlue = new Color(ContextCompat.GetColor(context, Resource.Color.light_blue));
        }
    }
}
