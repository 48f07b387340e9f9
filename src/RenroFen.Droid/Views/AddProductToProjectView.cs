/*
 * Embeds the Xamarin.Forms AddProductToProjectPage in this Android activity. OnViewModelSet loads
 * the popup_view layout. OnCreate then wraps a new page, bound to the activity's view model, as a
 * support fragment and places it in content_frame. Pressing back runs the base behaviour and then
 * the view model's CloseCommand.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using MvvmCross.Platforms.Android.Views;
using RenroFen.Forms.Pages.Projects;
using MvvmCross.Forms.Views;
using MvvmCross;
using AndroidX.Fragment.App;
using Xamarin.Forms.Platform.Android;
using MvvmCross.Presenters;
using RenroFen.Droid.Services;
using RenroFen.Services;

namespace RenroFen.Droid.Views
{
    [Activity(Theme = "@style/SchemaAppThemeCompat",  ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class AddProductToProjectView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            // If the view model is null or of another type, the pattern fails and a back press
            // does only the base behaviour.
            if (ViewModel is RenroFen.ViewModels.Projects.AddProductToProjectViewModel vm)
            {
                var closeCmd = vm.CloseCommand;
                // CanExecute(null) is checked first, so a command that currently refuses to run is
                // skipped rather than forced.
                if (closeCmd != null && closeCmd.CanExecute(null))
                    closeCmd.Execute(null);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            var page = new AddProductToProjectPage();
            // The as cast gives null when the bound view model has another type, and the page is
            // then left without one.
            page.ViewModel = ViewModel as RenroFen.ViewModels.Projects.AddProductToProjectViewModel;
            var fragment = page.CreateSupportFragment(this);
            // Replace needs content_frame in the current layout, so popup_view must already be set
            // when this runs.
            SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.content_frame, fragment)
                .Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.popup_view);
        }
    }
}
