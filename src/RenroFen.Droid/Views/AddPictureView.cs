/*
 * Android activity that shows the Xamarin.Forms AddPicturePage inside a native frame and binds it
 * to the MvvmCross view model this activity receives. OnViewModelSet loads the BaseView layout,
 * and OnCreate swaps the page in as a support fragment. The back button closes the view model
 * after the default back handling has run.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using RenroFen.Forms.Pages.Projects;
using RenroFen.ViewModels.Projects;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views
{
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class AddPictureView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            if (ViewModel is AddPictureViewModel viewModel)
            {
                var closeCommand = viewModel.CloseCommand;
                if (closeCommand?.CanExecute(null) == true)
                    closeCommand.Execute(null);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            // The as cast leaves the page's ViewModel null if the activity holds a view model of
            // another type.
            var currentPage = new AddPicturePage
            {
                ViewModel = ViewModel as AddPictureViewModel
            };

            var currentPageFragment = currentPage.CreateSupportFragment(this);
            SupportFragmentManager.BeginTransaction()
                                  .Replace(Resource.Id.frame, currentPageFragment)
                                  .Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.BaseView);
        }
    }
}
