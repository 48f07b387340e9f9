/*
 * Activity for the PictureDetailsPage Forms page. It sets the BaseView layout once the view model
 * is set, places the page as a fragment in that layout's frame, and binds the page to the
 * PictureDetailsViewModel. Pressing back runs the default handling and then the view model's
 * CloseCommand when the command allows it.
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
    public class PictureDetailsView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            if (ViewModel is PictureDetailsViewModel viewModel)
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

            // A view model of another type gives a page with a null ViewModel rather than an
            // exception.
            var currentPage = new PictureDetailsPage
            { ViewModel = ViewModel as PictureDetailsViewModel };

            var pictureFragment = currentPage.CreateSupportFragment(this);
            SupportFragmentManager.BeginTransaction()
                                  .Replace(Resource.Id.frame, pictureFragment)
                                  .Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();

            SetContentView(Resource.Layout.BaseView);
        }
    }
}
