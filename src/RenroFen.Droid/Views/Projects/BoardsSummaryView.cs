/*
 * Shows a Xamarin.Forms boards summary page inside an Android activity. OnViewModelSet loads the
 * base layout. OnCreate hands the activity's view model to a new page, embeds the page as a
 * fragment and records this activity type on the view model. Back runs the default handling and
 * then the view model's close command.
 */
using Android.App;
using RenroFen.Forms.Pages.Projects;
using RenroFen.ViewModels.Projects;
using System;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views.Projects
{
    [Activity (Theme = "@style/SchemaAppThemeCompat",
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class BoardsSummaryView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // A missing view model, or one of another type, gives null here, and then nothing is
            // executed.
            var command = (ViewModel as BoardsSummaryViewModel)?.CloseCommand;
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            this.SupportActionBar.Hide();
            var formsPage = new BoardsSummaryPage();

            formsPage.ViewModel = ViewModel as BoardsSummaryViewModel;

            var fragment = formsPage.CreateSupportFragment(this);
            // Replace swaps out whatever fragment sits in content_frame, so the layout set in
            // OnViewModelSet must contain that container when the transaction runs.
            this.SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, fragment).Commit();
            if (ViewModel is BoardsSummaryViewModel boardsSummaryViewModel)
            {
                // This runs only when the view model is a BoardsSummaryViewModel; in any other
                // case ContainingViewType is not touched.
                boardsSummaryViewModel.ContainingViewType = typeof(BoardsSummaryView);
            }
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.base_content);
        }
    }
}
