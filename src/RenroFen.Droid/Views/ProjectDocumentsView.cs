/*
 * Shows a ProjectDocumentsPage inside this activity as a fragment, and the page uses the
 * activity's view model. A back press first runs the default handling and then the view model's
 * CloseCommand, so the view model learns that the screen closed.
 */
using System;
using System.Windows.Input;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Xamarin.Forms.Platform.Android;
using RenroFen.Forms.Pages.Projects;
using RenroFen.ViewModels.Projects;

namespace RenroFen.Droid.Views
{
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ProjectDocumentsView : BaseView
    {
        /// <summary>
        /// CloseCommand runs only when it exists and CanExecute(null) returns true; any other view
        /// model type skips it.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            if (ViewModel is ProjectDocumentsViewModel viewModel)
            {
                ICommand closeCommand = viewModel.CloseCommand;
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

            var projectDocumentsPage = new ProjectDocumentsPage();
            // The page shares this activity's view model instance; if ViewModel is another type,
            // the page gets null.
            projectDocumentsPage.ViewModel = this.ViewModel as ProjectDocumentsViewModel;
            var fragment = projectDocumentsPage.CreateSupportFragment(this);
            // Puts the page into the frame of the layout set in OnViewModelSet, replacing whatever
            // that frame held.
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.flProjectGeneratedDocuments, fragment).Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.projectgenerateddocuments_view);
        }
    }
}
