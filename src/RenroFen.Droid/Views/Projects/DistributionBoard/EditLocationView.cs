/*
 * Shows the shared location page for a board's products full screen. OnViewModelSet, run during
 * base.OnCreate, sets the BaseView layout, so its frame exists when OnCreate swaps in the page's
 * support fragment. Back runs the base handling, then the view model's close command.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using RenroFen.Forms.Pages.Projects.DistributionBoard;
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views
{
    /// <summary>
    /// Hosts the shared page that picks or names the location of a board's products.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class EditLocationView : BaseView
    {
        public override void OnBackPressed()
        {
            // The close command follows the base call and is skipped when the view model is not an
            // EditLocationViewModel or its command is null. CanExecute is not checked.
            base.OnBackPressed();

            (ViewModel as EditLocationViewModel)?.CloseCommand?.Execute(null);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            // When the view model is not an EditLocationViewModel, the cast yields null and the
            // page gets no view model.
            var currentPage = new EditLocationPage { ViewModel = ViewModel as EditLocationViewModel };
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
