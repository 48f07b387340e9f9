/*
 * Small View helpers that show and hide the soft keyboard through the system input method manager,
 * and that set visibility from a bool using Gone, so a hidden view takes no layout space.
 */
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;

namespace RenroFen.Droid.Extensions
{
    public static class ViewExtension
    {
        public static InputMethodManager GetInputMethodManager(this View self)
        {
            return (InputMethodManager)self.Context.GetSystemService(Context.InputMethodService);
        }

        public static void ShowSoftInput(this View self)
        {
            // The Implicit flag requests the keyboard without forcing it.
            self.GetInputMethodManager().ShowSoftInput(self, ShowFlags.Implicit);
        }

        public static void HideSoftInput(this View self)
        {
            // Uses the view's window token, so the view must be attached to a window for the
            // keyboard to close.
            self.GetInputMethodManager().HideSoftInputFromWindow(self.WindowToken, HideSoftInputFlags.None);
        }

        public static void HideIfTrue(this View self, bool value)
        {
            self.Visibility = value ? ViewStates.Gone : ViewStates.Visible;
        }

        public static void ShowIfTrue(this View self, bool value)
        {
            self.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
