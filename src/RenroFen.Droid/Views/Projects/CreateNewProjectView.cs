/*
 * Shows the shared new-project page full screen. The BaseView layout is set during base.OnCreate
 * through OnViewModelSet, and then the page, turned into a support fragment, replaces whatever the
 * layout's frame holds. Back runs the base handling and then the view model's close command.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using RenroFen.Forms.Pages.Projects;
using RenroFen.ViewModels.Projects;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views
{
    /// <summary>
    /// Hosts the shared page that names and creates a new project.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class CreateNewProjectView : BaseView
    {
        public override void OnBackPressed()
        {
            // After the base call, the null-conditional chain skips the command when the view
            // model is not a CreateNewProjectViewModel or has no close command. CanExecute is not
            // consulted here.
            base.OnBackPressed();

            (ViewModel as CreateNewProjectViewModel)?.CloseCommand?.Execute(null);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            // A view model of any other type reaches the page as null.
            var currentPage = new CreateNewProjectPage { ViewModel = ViewModel as CreateNewProjectViewModel };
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
