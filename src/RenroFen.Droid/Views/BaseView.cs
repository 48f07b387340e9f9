using System;
using MvvmCross.Platforms.Android.Views.AppCompat;

namespace RenroFen.Droid.Views
{
    /// <summary>
    /// Base of the app's activities. Its OnCreate sets the view model that the presenter handed on
    /// and then calls OnViewModelSet, where each activity sets its layout (BaseView, base_content,
    /// forms_base...) whose frame then receives the activity's Forms page.
    /// </summary>
    public abstract class BaseView : MvxAppCompatActivity
    {
        /// <summary>
        /// Disposes a view that the activity keeps in a field and clears the field.
        /// </summary>
        protected void DisposeAndNullify<T>(ref T view) where T : class, IDisposable
        {
            view?.Dispose();
            view = null;
        }
    }
}
