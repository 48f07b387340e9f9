/*
 * Android activity that hosts the Xamarin.Forms ProjectTechnicalFeaturesPage as a support fragment
 * bound to its view model.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.Fragment.App;
using RenroFen.Forms.Pages.Catalog;
using RenroFen.ViewModels.Catalog;
using Xamarin.Forms.Platform.Android;
using ActivityFlags = Android.Content.ActivityFlags;

namespace RenroFen.Droid.Views.Catalog
{
    /// <summary>
    /// Handles rotation and screen-size changes itself, so the activity and its hosted page are not
    /// recreated.
    /// </summary>
    [Activity(
        Theme = "@style/SchemaAppThemeCompat",
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ProjectTechnicalFeaturesView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            // Runs after the base back handling; the view model's CloseCommand executes only when
            // present and allowed.
            if (ViewModel is ProjectTechnicalFeaturesViewModel viewModel)
            {
                var closeCommand = viewModel.CloseCommand;
                if (closeCommand != null && closeCommand.CanExecute(null))
                {
                    closeCommand.Execute(null);
                }
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.Hide();

            var page = new ProjectTechnicalFeaturesPage();
            page.ViewModel = ViewModel as ProjectTechnicalFeaturesViewModel;

            var fragment = page.CreateSupportFragment(this);
            // The fragment goes into contentFrame from the layout set in OnViewModelSet, so that
            // layout must exist before this transaction.
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.contentFrame, fragment).Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();

            SetContentView(Resource.Layout.view_fragment);
        }
    }
}
