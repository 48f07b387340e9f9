/*
 * Builds an AlertDialog around an MvxCheckBoxPopupView bound to the given view model. The current
 * top activity, resolved from the MvvmCross IoC container, is used as both the dialog's and the
 * view's context.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using RenroFen.Droid.Extensions;
using RenroFen.ViewModels.Controls.Popups;

namespace RenroFen.Droid.Views.CustomControls.Popups
{
	public static class MvxCheckBoxPopupViewBuilder
	{
		public static AlertDialog BuildBindableDialog(CheckBoxPopupBaseViewModel dataContext)
		{
			var currentTop = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();

			AlertDialog.Builder builder = new AlertDialog.Builder(currentTop.Activity);
			MvxCheckBoxPopupView view = new MvxCheckBoxPopupView(currentTop.Activity)
			{
				DataContext = dataContext
			};

			builder.SetView(view);

			var dialog = builder.Create();
			// The dialog exists only after Create, so the view gets its handle to it here, just
			// before the dialog is returned unshown.
			view.WeakAlertDialog = dialog;
			return dialog;
		}
	}
}
