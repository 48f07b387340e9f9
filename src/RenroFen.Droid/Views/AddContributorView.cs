/*
 * Hosts the Xamarin.Forms contributor-adding page inside an Android activity. OnViewModelSet loads
 * the forms_base layout, and OnCreate builds the page, gives it the activity's view model and
 * commits it into that layout's frame_layout as a fragment. A back press runs the base handling
 * first and then the view model's close command.
 */
using Android.App;
using Android.OS;
using RenroFen.Droid.Views;
using RenroFen.ViewModels.Projects;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views
{
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.Orientation)]
    public class AddContributorView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            if (ViewModel is AddContributorViewModel vm)
            {
                var closeCmd = vm.CloseCommand;
                // The close command runs only when it exists and CanExecute(null) returns true.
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
            var page = new RenroFen.Forms.Pages.Projects.AddContributorPage();
            page.ViewModel = ViewModel as AddContributorViewModel;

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
