/*
 * Activity whose whole content is the Forms EnclosurePage, shown as a support fragment inside
 * ViewPagerLayout.
 */
using Android.Content.PM;
using Android.OS;
using Android.Speech;
using AndroidX.AppCompat.App;
using MvvmCross.Platforms.Android.Views;
using Plugin.CurrentActivity;
using Speech = Android.Speech;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Android.App;
using Xamarin.Forms.Platform.Android;
using RenroFen.ViewModels.Projects.DistributionBoard;
using RenroFen.Forms.Pages.Projects.DistributionBoard.Labeling;
using RenroFen.ViewModels.Projects.DistributionBoard.Labeling;

namespace RenroFen.Droid.Views.Projects.DistributionBoard.Labeling
{
    /// <summary>
    /// Labeling screen hosting EnclosurePage; its back handling checks for EnclosureViewModel.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = (ConfigChanges.ScreenSize | ConfigChanges.Orientation))]
    public class EnclosureView : BaseView
    {
        /// <summary>
        /// The close command runs only when the view model is an EnclosureViewModel with a command
        /// that CanExecute allows.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            if (ViewModel is EnclosureViewModel enclosureViewModel && enclosureViewModel.CloseCommand != null)
            {
                var command = enclosureViewModel.CloseCommand;
                if (command.CanExecute(null))
                    command.Execute(null);
            }
        }

        /// <summary>
        /// Builds the Forms page, hands it the typed view model, wraps it in a support fragment and
        /// places it in the container.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The native action bar is hidden so only the Forms page content shows.
            this.SupportActionBar.Hide();
            var contentPage = new EnclosurePage();
            // Note that this page receives an EnclosureViewModel from the Labeling-namespace
            // import. A view model of any other type is passed as null.
            contentPage.ViewModel = ViewModel as EnclosureViewModel;

            var fragment = contentPage.CreateSupportFragment(this);
            // Replace drops any fragment already in viewPagerContainer before adding this one.
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.viewPagerContainer, fragment).Commit();
        }

        /// <summary>
        /// Sets ViewPagerLayout, which provides the viewPagerContainer that OnCreate's transaction
        /// targets.
        /// </summary>
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.ViewPagerLayout);
        }


    }
}
