/*
 * Wraps a Xamarin.Forms board selection page in an Android activity. The page gets the activity's
 * view model and is placed as a fragment in the frame of the base layout.
 */
using Android.App;
using RenroFen.Forms.Pages.Projects;
using RenroFen.ViewModels.Projects;
using System;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views.Projects
{
    [Activity(Theme = "@style/SchemaAppThemeCompat",
              ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class GermanBoardSelectionView : BaseView
    {
        public override void OnBackPressed()
        {
            // After the default back handling, the close command runs with no CanExecute check. It
            // is skipped when the view model or the command is null.
            base.OnBackPressed();
            (ViewModel as GermanBoardSelectionViewModel)?.CloseCommand?.Execute(null);
        }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            this.SupportActionBar.Hide();
            var formsPage = new GermanBoardSelectionPage();

            // If the view model is not a GermanBoardSelectionViewModel, the page receives null.
            formsPage.ViewModel = ViewModel as GermanBoardSelectionViewModel;

            var fragment = formsPage.CreateSupportFragment(this);
            this.SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, fragment).Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.base_content);
        }
    }
}
