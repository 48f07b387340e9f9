/*
 * Shows a view when its bound string has text and collapses it with Gone when the string is null
 * or empty; a boolean parameter of true inverts this, so the view shows only for null or empty
 * text.
 */
using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Converters;

namespace RenroFen.Droid.Converters
{
    public class StringToVisibilityValueConverter : MvxValueConverter<string, ViewStates>
    {
        protected override ViewStates Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter is bool && (bool)parameter)
                return Convert(string.IsNullOrEmpty(value));

            return Convert(!string.IsNullOrEmpty(value));
        }

        private static ViewStates Convert(bool value)
        {
            return value
                    ? ViewStates.Visible
                    : ViewStates.Gone;
        }
    }
}
