using Android.App;
using Android.Content.PM;
using Android.OS;
using RenroFen.Forms.Pages.Projects;
using RenroFen.ViewModels.Projects.VisionConfigurator;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views
{
    /// <summary>
    /// Hosts the shared vision configurator page; back steps through its pages by BackCommand.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class VisionConfiguratorView : BaseView
    {
        /// <summary>
        /// Back steps to the previous page, as the page's own back does; on the first page it closes.
        /// </summary>
        public override void OnBackPressed()
        {
            (ViewModel as VisionConfiguratorViewModel)?.BackCommand?.Execute(null);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            var currentPage = new VisionConfiguratorPage { ViewModel = ViewModel as VisionConfiguratorViewModel };
            SupportFragmentManager.BeginTransaction()
                                  .Replace(Resource.Id.frame, currentPage.CreateSupportFragment(this))
                                  .Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.BaseView);
        }
    }
}
