/*
 * Maps a bound bool to an Android view state for MvvmCross bindings: true shows the view and false
 * collapses it with Gone, so it takes no layout space; a boolean parameter of true inverts the
 * mapping.
 */
using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Converters;

namespace RenroFen.Droid.Converters
{
    public class BoolToVisibilityValueConverter : MvxValueConverter<bool, ViewStates>
    {
        protected override ViewStates Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            // A parameter that is not a bool, or is a bool false, leaves the mapping uninverted.
            if (parameter is bool && (bool)parameter)
                return Convert(!value);

            return Convert(value);
        }

        private static ViewStates Convert(bool value)
        {
            return value
                    ? ViewStates.Visible
                    : ViewStates.Gone;
        }
    }
}
