/*
 * Shows ProjectPicturesPage as a native activity whose view model the page also uses. The page is
 * converted to an AndroidX fragment and put into the Resource.Id.content container, with
 * RestContent as the layout.
 */
using System.Windows.Input;
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.AppCompat.App;
using RenroFen.Forms.Pages.Projects;
using RenroFen.ViewModels.Projects;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views.Projects
{
    [Activity(Theme = "@style/SchemaAppThemeCompat",
          ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class ProjectPicturesView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            // The base back handling runs first. The close command then runs only if it is present
            // and CanExecute(null) returns true, so other view model types do nothing extra.
            if ((base.ViewModel as ProjectPicturesViewModel)?.CloseCommand is ICommand closeCommand && closeCommand.CanExecute(null))
                closeCommand.Execute(null);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Hiding the action bar leaves only the page's own content on screen.
            SupportActionBar.Hide();

            var projectPicturesPage = new ProjectPicturesPage(){ViewModel = base.ViewModel as ProjectPicturesViewModel};
            var fragment = projectPicturesPage.CreateSupportFragment(this);
            SupportFragmentManager
                .BeginTransaction()
                .Replace(Resource.Id.content, fragment)
                .Commit();

        }
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.RestContent);
        }
    }
}
