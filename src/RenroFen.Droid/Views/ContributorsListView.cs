/*
 * Shows the Xamarin.Forms contributors list inside an Android activity. The content view comes
 * from forms_base once the view model is set, and OnCreate commits a freshly built page, bound to
 * that view model, into frame_layout. Going back finishes through the base handler and then fires
 * the view model's close command.
 */
using Android.App;
using Android.OS;
using RenroFen.Droid.Views;
using Xamarin.Forms.Platform.Android;
using RenroFen.ViewModels.Projects;

namespace RenroFen.Droid.Views
{
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.Orientation)]
    public class ContributorsListView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            if (ViewModel is ContributorsListViewModel vm)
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
            this.SupportActionBar.Hide();
            var page = new RenroFen.Forms.Pages.Projects.ContributorsListPage();
            // If the view model is of any other type, the as-cast gives null and the page gets no
            // view model.
            page.ViewModel = ViewModel as ContributorsListViewModel;

            var fragment = page.CreateSupportFragment(this);
            // Replace clears whatever fragment already occupies frame_layout instead of stacking
            // another one on top.
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.frame_layout, fragment).Commit();
        }
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.forms_base);
        }
    }
}
