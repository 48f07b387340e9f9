/*
 * Hosts the Xamarin.Forms catalog update download page inside a native activity. Once the base
 * setup has installed the BaseView layout, the page is turned into a support fragment and placed
 * in that layout's frame, and the system Back button does nothing.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.OS;

using AndroidX.Fragment.App;

using MvvmCross.Forms.Views;

using RenroFen.Forms.Pages.Catalog;
using RenroFen.ViewModels.Catalog;

using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views.Catalog
{
    /// <summary>
    /// Because the activity handles orientation and screen-size changes itself, Android does not
    /// recreate it, or the hosted fragment, when the device rotates.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class CatalogUpdateDownloadView : BaseView
    {

        public override void OnBackPressed()
        {
            // Don't allow the Back button on this page.
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.Hide();
            var page = new CatalogUpdateDownloadPage() { ViewModel = ViewModel as CatalogUpdateDownloadViewModel };
            var fragment = page.CreateSupportFragment(this);
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.frame, fragment).Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();

            // show the Android layout file
            SetContentView(Resource.Layout.BaseView);
        }
    }
}
