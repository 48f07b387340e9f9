/*
 * Puts the Forms FilterProductsPage inside this Android activity as a fragment. OnViewModelSet
 * sets the popup_view layout. OnCreate hides the support action bar, attaches the activity's
 * FilterProductsViewModel to a new page and replaces content_frame with it. After the base back
 * handling, OnBackPressed invokes the view model's CloseCommand when it is present and allowed.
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
    public class FilterProductsView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            // Only a FilterProductsViewModel leads to the CloseCommand call; any other type gets
            // the base behaviour alone.
            if (ViewModel is RenroFen.ViewModels.Catalog.FilterProductsViewModel vm)
            {
                var closeCmd = vm.CloseCommand;
                // A missing or non-executable command is silently skipped.
                if (closeCmd != null && closeCmd.CanExecute(null))
                    closeCmd.Execute(null);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            var page = new FilterProductsPage();
            // The as cast yields null for a mismatched view model type, so the page would have no
            // bindings.
            page.ViewModel = ViewModel as RenroFen.ViewModels.Catalog.FilterProductsViewModel;
            var fragment = page.CreateSupportFragment(this);
            // content_frame must exist in the popup_view layout for this Replace to find its
            // container.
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
