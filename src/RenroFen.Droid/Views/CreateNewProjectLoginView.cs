/*
 * Activity that shows CreateNewProjectLoginPage in the BaseView frame and binds it to a
 * CreateNewProjectLoginViewModel when the activity holds one.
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
    public class CreateNewProjectLoginView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            (ViewModel as CreateNewProjectLoginViewModel)?.CloseCommand?.Execute(null);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.Hide();

            var currentPage = new CreateNewProjectLoginPage
            { ViewModel = ViewModel as CreateNewProjectLoginViewModel };

            // The fragment replaces whatever is in Resource.Id.frame, which the BaseView layout
            // from OnViewModelSet provides.
            var fragment = currentPage.CreateSupportFragment(this);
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
