/*
 * Shows the Xamarin.Forms project conflict list inside an Android activity. OnViewModelSet sets
 * the forms_base layout, and OnCreate builds the page with the activity's view model and commits
 * it into frame_layout. Pressing back runs the base handling and then the view model's close
 * command.
 */
using Android.App;
using Android.OS;
using RenroFen.Droid.Views;
using RenroFen.ViewModels.Projects;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views
{
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.Orientation)]
    public class ProjectConflictListView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            if (ViewModel is ProjectConflictListViewModel vm)
            {
                var closeCmd = vm.CloseCommand;
                // The command is skipped when it is null or when CanExecute(null) returns false.
                if(closeCmd != null && closeCmd.CanExecute(null))
                {
                    closeCmd.Execute(null);
                }
            }
        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.SupportActionBar.Hide();
            var page = new RenroFen.Forms.Pages.Projects.ProjectConflictListPage();
            page.ViewModel = ViewModel as ProjectConflictListViewModel;

            // CreateSupportFragment wraps the Forms page in a fragment tied to this activity so
            // the fragment manager can place it.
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
