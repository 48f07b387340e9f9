/*
 * Presents the Forms project product documents page inside a native activity through a support
 * fragment placed in the BaseView frame. Pressing Back runs the base handling and then the view
 * model's CloseCommand, when that command can execute.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.OS;

using AndroidX.Fragment.App;

using MvvmCross.Forms.Views;

using RenroFen.Forms.Pages.Catalog;
using RenroFen.ViewModels.Catalog;

using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views.Catalog
{
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ProjectProductDocumentsView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            if (ViewModel is ProjectProductDocumentsViewModel viewModel)
            {
                var command = viewModel.CloseCommand;
                // A null command, or one that refuses null as its parameter, is skipped without
                // error.
                if (command != null && command.CanExecute(null))
                {
                    command.Execute(null);
                }
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The native action bar is hidden so that only the Forms page's own content shows
            // above the frame.
            SupportActionBar.Hide();
            var page = new ProjectProductDocumentsPage() { ViewModel = ViewModel as ProjectProductDocumentsViewModel };
            var fragment = page.CreateSupportFragment(this);
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.frame, fragment).Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();

            // show the Android layout file
            SetContentView(Resource.Layout.BaseView);
        }
    }
}
