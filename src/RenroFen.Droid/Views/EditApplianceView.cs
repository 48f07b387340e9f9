/*
 * Puts the Xamarin.Forms appliance editing page into an Android activity. OnViewModelSet loads
 * forms_base, and OnCreate creates the page with the activity's view model and commits it into
 * frame_layout as a support fragment. Back presses end by running the view model's close command.
 */
using Android.App;
using Android.OS;
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views
{
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.Orientation)]
    public class EditApplianceView : BaseView
    {
        public override void OnBackPressed()
        {
            // The base back handling runs first, and the close command only runs after it.
            base.OnBackPressed();
            if (ViewModel is EditApplianceViewModel vm)
            {
                var closeCmd = vm.CloseCommand;
                if(closeCmd != null && closeCmd.CanExecute(null))
                {
                    closeCmd.Execute(null);
                }
            }
        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The support action bar is hidden so the Forms page fills the frame without the
            // native title bar.
            this.SupportActionBar.Hide();
            var page = new RenroFen.Forms.Pages.Projects.DistributionBoard.EditAppliancePage();
            page.ViewModel = ViewModel as EditApplianceViewModel;

            var fragment = page.CreateSupportFragment(this);
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.frame_layout, fragment).Commit();
        }
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.forms_base);
        }
    }
}
