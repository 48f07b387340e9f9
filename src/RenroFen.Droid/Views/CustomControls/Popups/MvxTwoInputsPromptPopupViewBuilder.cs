/*
 * Creates an AlertDialog on the current top activity with an MvxTwoInputsPromptPopupView bound to
 * the given view model as its content. It then hands the dialog back to the view so its buttons
 * can dismiss it, and returns the dialog unshown.
 */
using Android.App;
using MvvmCross;
using MvvmCross.Platforms.Android;
using RenroFen.Droid.Views.CustomControls.Popups;
using RenroFen.ViewModels.Controls.Popups;

namespace RenroFen.Droid.Views.CustomControls.Popups
{
    public static class MvxTwoInputsPromptPopupViewBuilder
    {
        public static AlertDialog BuildBindableDialog(TwoInputsPromptPopupBaseViewModel dataContext)
        {
            var topActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
            var builder = new AlertDialog.Builder(topActivity.Activity);

            var view = new MvxTwoInputsPromptPopupView(topActivity.Activity)
            {
                DataContext = dataContext,
            };

            builder.SetView(view);
            var alertDialog = builder.Create();
            // The view's OK and Cancel handlers dismiss through this reference, so it is set right
            // after Create.
            view.WeakAlertDialog = alertDialog;
            return alertDialog;
        }
    }
}
