/*
 * Builds an AlertDialog hosting an MvxInputPromptPopupView bound to the given view model. The
 * current top activity is used as context, and the view receives the created dialog so its buttons
 * can dismiss it.
 */
using Android.App;
using MvvmCross.Platforms.Android;
using MvvmCross;
using RenroFen.ViewModels.Controls.Popups;

namespace RenroFen.Droid.Views.CustomControls.Popups
{
	public static class MvxInputPromptPopupViewBuilder
	{
		public static AlertDialog BuildBindableDialog(InputPromptPopupBaseViewModel dataContext)
		{
			var currentTop = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();

			AlertDialog.Builder builder = new AlertDialog.Builder(currentTop.Activity);
			MvxInputPromptPopupView view = new MvxInputPromptPopupView(currentTop.Activity)
			{
				DataContext = dataContext
			};

			builder.SetView(view);

			var dialog = builder.Create();
			// The view can only receive the dialog after Create, and it needs it to dismiss itself
			// on OK or Cancel.
			view.WeakAlertDialog = dialog;
			return dialog;
		}
	}
}
