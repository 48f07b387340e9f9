/*
 * Shows the Forms CatalogProjectsListPage inside an Android activity. The popup_view layout is set
 * when the view model arrives. OnCreate builds the page with that same view model, converts it to
 * an AndroidX fragment and swaps it into content_frame. A back press first runs the base handling,
 * then CloseCommand if present and runnable.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using MvvmCross.Platforms.Android.Views;
using RenroFen.Forms.Pages;
using MvvmCross.Forms.Views;
using MvvmCross;
using AndroidX.Fragment.App;
using Xamarin.Forms.Platform.Android;
using MvvmCross.Presenters;
using RenroFen.Droid.Services;
using RenroFen.Services;
using RenroFen.Forms.Pages.Catalog;

namespace RenroFen.Droid.Views
{
    [Activity(Theme = "@style/SchemaAppThemeCompat",  ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class CatalogProjectsListView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            // Only a CatalogProjectsListViewModel exposes the CloseCommand used here; any other
            // view model gets the base back handling alone.
            if (ViewModel is RenroFen.ViewModels.Catalog.CatalogProjectsListViewModel vm)
            {
                var closeCmd = vm.CloseCommand;
                // A null command or one whose CanExecute returns false is left unexecuted.
                if (closeCmd != null && closeCmd.CanExecute(null))
                    closeCmd.Execute(null);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            // A fresh page is built on each OnCreate, and its view model is shared with this
            // activity rather than created anew.
            var page = new CatalogProjectsListPage();
            page.ViewModel = ViewModel as RenroFen.ViewModels.Catalog.CatalogProjectsListViewModel;
            var fragment = page.CreateSupportFragment(this);
            // Commit schedules the swap rather than running it at once, and content_frame must
            // come from the popup_view layout.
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
