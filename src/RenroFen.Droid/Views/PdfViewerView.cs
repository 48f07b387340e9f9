/*
 * Shows the Xamarin.Forms PdfViewerPage inside this activity by turning it into a support fragment
 * in the BaseView frame. The page gets the activity's PdfViewerViewModel as its view model.
 * Pressing back pairs the default handling with the view model's CloseCommand.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Xamarin.Forms.Platform.Android;
using RenroFen.ViewModels;
using RenroFen.Forms.Pages;
using AndroidX.Fragment.App;

namespace RenroFen.Droid.Views
{
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class PdfViewerView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            if (ViewModel is PdfViewerViewModel viewModel)
            {
                var closeCommand = viewModel.CloseCommand;
                // The == true check skips a command that is null or whose CanExecute returns
                // false.
                if (closeCommand?.CanExecute(null) == true)
                    closeCommand.Execute(null);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.Hide();

            var currentPage = new PdfViewerPage
            { ViewModel = ViewModel as PdfViewerViewModel };

            var fragment = currentPage.CreateSupportFragment(this);
            // Commit schedules the transaction rather than running it at once.
            SupportFragmentManager.BeginTransaction()
                                  .Replace(Resource.Id.frame, fragment)
                                  .Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();

            SetContentView(Resource.Layout.BaseView);
        }
    }
}
