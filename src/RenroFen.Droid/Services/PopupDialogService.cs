/*
 * Shows the app's popups as AlertDialogs produced by builder classes from a marketing tip or a
 * popup view model. The marketing tip dialog is kept in a field so it can be replaced or closed
 * later, and it cannot be cancelled by the user. Prompt and check box dialogs are not kept. They
 * go through ShowDialog, which makes them cancellable and sizes them to 300 dp wide.
 */
using Android.App;
using DataLayer.Portable.Catalog;
using MvvmCross.Platforms.Android;
using RenroFen.Droid.Views.CustomControls.Popups;
using RenroFen.Services;
using RenroFen.ViewModels.Controls.Popups;
using System.Threading.Tasks;

namespace RenroFen.Droid.Services
{
    public class PopupDialogService : IPopupDialogService
    {
        private readonly IMvxAndroidCurrentTopActivity _mvxAndroidCurrentTopActivity;

        private AlertDialog _marketingTipDialog;

        public PopupDialogService(IMvxAndroidCurrentTopActivity mvxAndroidCurrentTopActivity)
        {
            _mvxAndroidCurrentTopActivity = mvxAndroidCurrentTopActivity;
        }

        public void ShowMarketingTipDialog(IMarketingTip marketingTip)
        {
            // Only the last marketing tip dialog is kept, so an earlier one still showing is closed
            // before the new one takes its place.
            if (_marketingTipDialog != null && _marketingTipDialog.IsShowing)
            {
                _marketingTipDialog.Dismiss();
            }
            // The builder may return null. Nothing is shown then, and the field stays null, so a
            // later close does nothing.
            _marketingTipDialog = MarketingTipDialogBuilder.BuildMarketingTipDialog(marketingTip);
            if (_marketingTipDialog != null)
            {
                // Back press or an outside tap will not close it. Only
                // CloseMarketingTipDialogAsync or the dialog's own controls can.
                _marketingTipDialog.SetCancelable(false);
                _marketingTipDialog.Show();
            }
        }

        /// <summary>
        /// Works synchronously; the completed task is awaited only to fit the async signature.
        /// </summary>
        public async Task CloseMarketingTipDialogAsync()
        {
            if (_marketingTipDialog != null && _marketingTipDialog.IsShowing)
            {
                _marketingTipDialog.Dismiss();
            }

            await Task.CompletedTask;
        }

        public void ShowInputPrompt(InputPromptPopupBaseViewModel viewModel)
        {
            AlertDialog dialog = MvxInputPromptPopupViewBuilder.BuildBindableDialog(viewModel);
            // Called after the bindable dialog is built but before it is shown.
            viewModel.ViewAppearing();
            ShowDialog(dialog);
        }

        public void ShowTwoInputsPrompt(TwoInputsPromptPopupBaseViewModel viewModel)
        {
            AlertDialog dialog = MvxTwoInputsPromptPopupViewBuilder.BuildBindableDialog(viewModel);
            viewModel.ViewAppearing();
            ShowDialog(dialog);
        }

        public void ShowMultipleOptionsPrompt(MultipleOptionsPromptPopupBaseViewModel viewModel)
        {
            AlertDialog dialog = MvxMultipleOptionsPromptPopupViewBuilder.BuildBindableDialog(viewModel);
            viewModel.ViewAppearing();
            ShowDialog(dialog);
        }

        public void ShowCheckBox(CheckBoxPopupBaseViewModel viewModel)
        {
            // Unlike the prompt methods, no ViewAppearing call is made here.
            AlertDialog dialog = MvxCheckBoxPopupViewBuilder.BuildBindableDialog(viewModel);
            ShowDialog(dialog);
        }

        /// <summary>
        /// A null dialog is ignored. The width is applied after Show so it takes effect on the
        /// displayed window.
        /// </summary>
        private void ShowDialog(AlertDialog dialog)
        {
            if (dialog == null)
            {
                return;
            }

            dialog.SetCancelable(true);
            dialog.Show();

            // This value is in dp: 300 dp at density 2.0 becomes 600 px, rounded
            // up.
            int widthInDp = 300;

            Android.Content.Res.Resources resources = dialog.Context.Resources;
            int dialogWidth = (int)System.Math.Ceiling(Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, widthInDp, resources.DisplayMetrics));
            // The width is fixed and the height wraps the content.
            dialog.Window.SetLayout(dialogWidth, Android.Views.ViewGroup.LayoutParams.WrapContent);
        }
    }
}
