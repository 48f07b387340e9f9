/*
 * Hosts the Xamarin.Forms project product list inside an Android activity. When the view model is
 * set, the forms_base layout is loaded and the view model is told which view type contains it;
 * OnCreate then commits the page, bound to that view model, into frame_layout. Back presses end
 * with the view model's close command.
 */
using Android.App;
using Android.OS;
using RenroFen.Droid.Views;
using RenroFen.ViewModels.Projects;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views
{
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.Orientation)]
    public class ProjectProductListView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            if (ViewModel is ProjectProductListViewModel vm)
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
            var page = new RenroFen.Forms.Pages.Projects.ProjectProductListPage();
            page.ViewModel = ViewModel as ProjectProductListViewModel;

            var fragment = page.CreateSupportFragment(this);
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.frame_layout, fragment).Commit();
        }
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            // Next, ContainingViewType is set on the view model through an unchecked cast, so this
            // method requires ViewModel to be a ProjectProductListViewModel; any other type makes
            // the cast null and the assignment throws.
            SetContentView(Resource.Layout.forms_base);
            (ViewModel as ProjectProductListViewModel).ContainingViewType = typeof(ProjectProductListView);
        }
    }
}
