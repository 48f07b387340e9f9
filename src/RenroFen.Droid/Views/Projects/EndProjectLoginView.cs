/*
 * Presents EndProjectLoginPage through a native activity. OnCreate hides the action bar, gives the
 * page this activity's view model and commits it as a fragment into Resource.Id.content, and
 * OnViewModelSet sets RestContent as the activity layout.
 */
using System;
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
    public class EndProjectLoginView : BaseView
    {
        /// <summary>
        /// CloseCommand runs after the base back handling without a CanExecute check. If the view
        /// model is another type or has no command, nothing runs.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            (base.ViewModel as EndProjectLoginViewModel)?.CloseCommand?.Execute(null);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            var endProjectLoginPage = new EndProjectLoginPage() {ViewModel = base.ViewModel as EndProjectLoginViewModel};
            var fragment = endProjectLoginPage.CreateSupportFragment(this);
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
