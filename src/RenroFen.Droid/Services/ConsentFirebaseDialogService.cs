/*
 * Shows a non-cancelable consent dialog built from a custom layout with localized texts, and hands
 * its three text buttons to caller-supplied actions. The dialog is kept in a field, so a second
 * ShowDialog call while it is showing does nothing and CloseDialogAsync can dismiss it later; the
 * buttons themselves never close it.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.Platforms.Android;
using RenroFen.Services;

namespace RenroFen.Droid.Services
{
    public class ConsentFirebaseDialogService : IConsentFirebaseDialogService
    {
        private readonly IMvxAndroidCurrentTopActivity _mvxAndroidCurrentTopActivity;

        /// <summary>
        /// Last dialog created; it stays set after dismissal, so IsShowing decides whether a new
        /// one may be built.
        /// </summary>
        private AlertDialog _alertDialog;

        public ConsentFirebaseDialogService(IMvxAndroidCurrentTopActivity mvxAndroidCurrentTopActivity)
        {
            _mvxAndroidCurrentTopActivity = mvxAndroidCurrentTopActivity;
        }

        public void ShowDialog(System.Action learnMoreAction, System.Action declineAction, System.Action acceptAction)
        {
            if (_alertDialog?.IsShowing == true)
            {
                return;
            }

            var dialogBuilder = new AlertDialog.Builder(_mvxAndroidCurrentTopActivity.Activity);
            // Inflated with no parent; the dialog builder takes the view as its content below.
            var view = LayoutInflater.From(_mvxAndroidCurrentTopActivity.Activity).Inflate(Resource.Layout.view_dialog_consent_firebase, null);

            var title = (TextView)view.FindViewById(Resource.Id.title);
            var description = (TextView)view.FindViewById(Resource.Id.description);
            var learnMore = (TextView)view.FindViewById(Resource.Id.learnMore);
            var refuse = (TextView)view.FindViewById(Resource.Id.refuse);
            var confirm = (TextView)view.FindViewById(Resource.Id.confirm);

            title.Text = Message.Portable.Resources.AppResources.ConsentKPIScreenTitle;
            // Body text: first part, line break, second part, blank line, third part.
            description.Text = Message.Portable.Resources.AppResources.InitializeDataAnalysisFirstText + System.Environment.NewLine + Message.Portable.Resources.AppResources.InitializeDataAnalysisSecondText + System.Environment.NewLine + System.Environment.NewLine + Message.Portable.Resources.AppResources.InitializeDataAnalysisThirdText;
            learnMore.Text = Message.Portable.Resources.AppResources.ConsentKPIScreenLearnMore;
            refuse.Text = Message.Portable.Resources.AppResources.ConsentKPIScreenRefusal;
            confirm.Text = Message.Portable.Resources.AppResources.ConsentKPIScreenConfirmation;

            // Null actions are allowed and make that button do nothing.
            learnMore.Click += (sender, e) => learnMoreAction?.Invoke();
            refuse.Click += (sender, e) => declineAction?.Invoke();
            confirm.Click += (sender, e) => acceptAction?.Invoke();

            dialogBuilder.SetView(view);

            _alertDialog = dialogBuilder.Create();
            // Back presses and outside taps cannot dismiss it, so the user must choose one of the
            // buttons.
            _alertDialog.SetCancelable(false);
            _alertDialog.Show();
        }

        public async Task CloseDialogAsync()
        {
            // Does nothing when no dialog was built or it is already closed.
            if (_alertDialog != null && _alertDialog.IsShowing)
            {
                _alertDialog.Dismiss();
            }

            await Task.CompletedTask;
        }
    }
}
