/*
 * Keeps a Forms view above the Android soft keyboard by giving it a bottom margin equal to the
 * keyboard height. When the Forms-side effect enables it for Android, a global layout listener is
 * added to the native view's tree observer. On each layout, the listener compares the root view's
 * height with the window's visible frame, takes the smallest hidden height seen as the screen's
 * normal overhead, and reads any excess as the open keyboard. Attach and detach both read the
 * Forms-side KeyboardVisibilityEffect's settings, so that effect must be among the element's
 * effects.
 */
using System;
using System.Linq;
using Android.Graphics;
using Android.Views;
using RenroFen.Forms.Effects;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportEffect(typeof(RenroFen.Droid.Effects.KeyboardVisibilityEffect), "KeyboardVisibilityEffect")]

namespace RenroFen.Droid.Effects
{
    public class KeyboardVisibilityEffect : PlatformEffect
    {
        /// <summary>
        /// Kept so OnDetached removes the same listener instance it added; stays null when the
        /// effect is disabled.
        /// </summary>
        MyLayoutListener _myLayoutListener;

        protected override void OnAttached()
        {
            var isEnabled = Element.Effects.OfType<RenroFen.Forms.Effects.KeyboardVisibilityEffect>().FirstOrDefault().IsEnabledOnAndroid;

            if (!isEnabled)
                return;

            View view = Control ?? Container;
            _myLayoutListener = new MyLayoutListener(view, Element as Xamarin.Forms.View);
            view.ViewTreeObserver.AddOnGlobalLayoutListener(_myLayoutListener);
        }

        protected override void OnDetached()
        {
            // Checks the same flag as OnAttached, so only a listener that was added gets removed.
            var isEnabled = Element.Effects.OfType<RenroFen.Forms.Effects.KeyboardVisibilityEffect>().FirstOrDefault().IsEnabledOnAndroid;

            if (!isEnabled)
                return;

            View view = Control ?? Container;
            view.ViewTreeObserver.RemoveOnGlobalLayoutListener(_myLayoutListener);
        }

        public class MyLayoutListener : Java.Lang.Object, ViewTreeObserver.IOnGlobalLayoutListener
        {
            /// <summary>
            /// uses 56 because of the xamarin core tabbar
            /// </summary>
            const int ConstantTabbarHeight = 56;
            readonly View _control;
            readonly Xamarin.Forms.View _element;
            /// <summary>
            /// Hidden height with the keyboard closed, such as system bars; -1 means no layout has
            /// been measured yet.
            /// </summary>
            int _extraScreenHeight = -1;

            public MyLayoutListener(View control, Xamarin.Forms.View element)
            {
                _control = control;
                _element = element;
            }

            public void OnGlobalLayout()
            {
                // Skips layouts once the native view or its root has a zero Java handle, that is,
                // has been released.
                if (_control == null || _control.Handle == IntPtr.Zero
                    || _control.RootView == null || _control.RootView.Handle == IntPtr.Zero)
                    return;

                // Get location and dimensions of the content area into which the content is drawn.
                Rect rectVisibleArea = new Rect();
                _control.RootView.GetWindowVisibleDisplayFrame(rectVisibleArea);

                // The height of the hidden part of the root container is the difference between the total height and the visible height of the content.
                int hiddenHeight = _control.RootView.Height - rectVisibleArea.Height();

                int extraHeight = 0;

                var isKeyboardOpen = false;

                // The first layout sets the baseline, on the assumption that the keyboard is
                // closed at that point.
                if (_extraScreenHeight < 0)
                {
                    _extraScreenHeight = hiddenHeight;
                }
                else
                {
                    // A hidden height at or below the baseline counts as closed and lowers the
                    // baseline to it, so later checks use the smallest overhead seen.
                    if (hiddenHeight <= _extraScreenHeight)
                    {
                        _extraScreenHeight = hiddenHeight;
                        isKeyboardOpen = false;
                    }
                    else if (hiddenHeight > _extraScreenHeight)
                    {
                        // For example, a baseline of 144 px and a hidden height of 1,044 px give
                        // an extra height of 900 px.
                        extraHeight = (hiddenHeight - _extraScreenHeight);
                        isKeyboardOpen = true;
                    }
                }

                if (isKeyboardOpen)
                {
                    var display = global::Android.App.Application.Context.Resources.DisplayMetrics;

                    var extraTabbar = _element.Effects.OfType<RenroFen.Forms.Effects.KeyboardVisibilityEffect>().FirstOrDefault().HasTabbar ? ConstantTabbarHeight : 0;

                    // Pixels become density-independent units for Forms: 900 px at density 3 gives
                    // 300, and minus 56 when the element sits above a tab bar, a bottom margin of
                    // 244.
                    _element.Margin = new Xamarin.Forms.Thickness(0, 0, 0, (extraHeight / display.Density) - extraTabbar);
                }
                else
                {
                    // Every closed-keyboard layout resets all four margins to zero, including any
                    // set elsewhere.
                    _element.Margin = new Xamarin.Forms.Thickness(0);
                }
            }
        }
    }
}
