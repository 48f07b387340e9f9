/*
 * Wraps the Xamarin.Forms appliance product page in an Android activity. OnViewModelSet sets
 * forms_base as the content view, and its frame_layout container receives the page that OnCreate
 * turns into a support fragment. Back presses go through the base handler before the view model's
 * close command runs.
 */
using Android.App;
using Android.OS;
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views
{
    /// <summary>
    /// Listing ScreenSize and Orientation makes Android hand rotation to the running activity
    /// instead of destroying and recreating it, so OnCreate does not rebuild the page on each turn.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.Orientation)]
    public class ApplianceProductView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            if (ViewModel is ApplianceProductViewModel vm)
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
            var page = new RenroFen.Forms.Pages.Projects.DistributionBoard.ApplianceProductPage();
            page.ViewModel = ViewModel as ApplianceProductViewModel;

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
