/*
 * Embeds the Forms ZoomImagePage in this Android activity. OnViewModelSet applies the popup_view
 * layout. OnCreate wraps a new page, bound to the activity's ZoomImageViewModel, as a support
 * fragment and places it in content_frame. Pressing back runs the base handling first and then the
 * view model's CloseCommand.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using System;
using RenroFen.Forms.Pages;
using MvvmCross;
using MvvmCross.Platforms.Android.Views;
using RenroFen.Services;
using RenroFen.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using MvvmCross.Navigation;
using AndroidX.Fragment.App;
using MvvmCross.Forms.Views;

namespace RenroFen.Droid.Views
{
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ZoomImageView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            // Any other view model type, or null, means only the base back behaviour runs.
            if (ViewModel is RenroFen.ViewModels.ZoomImageViewModel vm)
            {
                var closeCmd = vm.CloseCommand;
                // The command is executed only when it exists and CanExecute(null) allows it.
                if (closeCmd != null && closeCmd.CanExecute(null))
                    closeCmd.Execute(null);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            var page = new ZoomImagePage();
            // The page reuses this activity's view model, or gets null if it is not a
            // ZoomImageViewModel.
            page.ViewModel = ViewModel as RenroFen.ViewModels.ZoomImageViewModel;
            var fragment = page.CreateSupportFragment(this);
            // content_frame comes from popup_view, so Replace depends on OnViewModelSet having set
            // that layout.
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
