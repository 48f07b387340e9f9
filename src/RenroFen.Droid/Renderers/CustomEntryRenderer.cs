/*
 * Android renderer for every Forms Entry. While the field is focused and holds text it shows a
 * delete icon at the right end, and a tap that starts and ends on that icon clears the text. It
 * also swaps in a visible-password input type when IsPassword turns false, and it selects all text
 * and shows the keyboard on focus, hiding the keyboard on blur. OnElementPropertyChanged installs
 * the icon with fixed bounds, and OnTouch reads it back, so those bounds set the width of the tap
 * zone.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Resource = RenroFen.Droid.Resource;
using FormsEntry = Xamarin.Forms.Entry;
using AndroidColor = Android.Graphics.Color;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Entry), typeof(RenroFen.Droid.Renderers.CustomEntryRenderer))]

namespace RenroFen.Droid.Renderers
{
    public class CustomEntryRenderer : EntryRenderer, Android.Views.View.IOnTouchListener
    {
        private const int RightImageSize = 20;
        /// <summary>
        /// Carries the icon from Down to Up. It is null when the press began outside the icon or no
        /// icon was showing, and Up then does nothing.
        /// </summary>
        private Drawable _rightImage;

        public CustomEntryRenderer(Context context) : base(context)
        {
        }

        #region IOnTouchListener implementation

        public bool OnTouch(Android.Views.View view, MotionEvent motionEvent)
        {
            switch (motionEvent.Action)
            {
                case MotionEventActions.Down:
                    // Compound drawables come back in left, top, right, bottom order, so index 2
                    // is the delete icon, or null when OnElementPropertyChanged removed it.
                    _rightImage = Control.GetCompoundDrawables()[2]; // Right image

                    // GetX is relative to the control, so the hit zone is the icon width measured
                    // back from the control's right edge.
                    if (_rightImage != null && motionEvent.GetX() < Control.Width - _rightImage.Bounds.Width())
                    {
                        // Not tapping the right image so don't do anything
                        _rightImage = null;
                    }
                    break;

                case MotionEventActions.Up:
                    // Now check if the right image has been tapped
                    if (_rightImage != null && motionEvent.GetX() >= Control.Width - _rightImage.Bounds.Width())
                    {
                        // Consuming the Up event keeps the EditText from also treating the tap as
                        // a cursor placement.
                        Control.Text = string.Empty;
                        return true;
                    }
                    break;
            }

            // Returning false lets every other event reach the EditText's own touch handling.
            return false;
        }
        #endregion

        protected override void OnElementChanged(ElementChangedEventArgs<FormsEntry> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                Control.SetHighlightColor(AndroidColor.White);
                Control.SetBackgroundColor(AndroidColor.Transparent);
                Control.SetOnTouchListener(this);
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (Element == null || Control == null)
            {
                return;
            }

            if (e.PropertyName == FormsEntry.TextProperty.PropertyName || e.PropertyName == InputView.IsFocusedProperty.PropertyName)
            {
                Drawable rightImage = null;

                if (Control.IsFocused && !string.IsNullOrEmpty(Control.Text))
                {
                    // Converts the 20 dp icon size to pixels, for example 20 × 2.0 density = a 40
                    // × 40 pixel icon, which is also the tap zone width.
                    var displacement = (int)(RightImageSize * Resources.DisplayMetrics.Density);
                    rightImage = AndroidX.Core.Content.Resources.ResourcesCompat.GetDrawable(Resources, Resource.Drawable.DeleteIcon, null);
                    rightImage.SetBounds(0, 0, displacement, displacement);
                }

                // A null right drawable removes the icon, which happens on blur or when the text
                // becomes empty.
                Control.SetCompoundDrawables(null, null, rightImage, null);
            }

            if (e.PropertyName == FormsEntry.IsPasswordProperty.PropertyName)
            {
                if (Element.IsPassword) return;
                // Runs only when IsPassword changes to false. It turns off suggestions and uses
                // the visible-password variation.
                Control.InputType = (InputTypes.TextFlagNoSuggestions | InputTypes.TextVariationVisiblePassword);
            }

            if (e.PropertyName == InputView.IsFocusedProperty.PropertyName)
            {
                if (Control.IsFocused)
                {
                    // Selecting everything on focus means the first keystroke replaces the whole
                    // existing value.
                    Control.SelectAll();
                    ShowKeyboard();
                }
                else
                    HideKeyboard();
            }
        }

        private void ShowKeyboard()
        {
            var inputMethodManager = Control.Context.GetSystemService(Context.InputMethodService) as InputMethodManager;
            // Both a direct show request and a forced toggle are issued when focus arrives.
            inputMethodManager.ShowSoftInput(Control, ShowFlags.Forced);
            inputMethodManager.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
        }

        private void HideKeyboard()
        {
            var inputMethodManager = Control.Context.GetSystemService(Context.InputMethodService) as InputMethodManager;
            inputMethodManager.HideSoftInputFromWindow(Control.WindowToken, HideSoftInputFlags.None);
        }
    }
}
