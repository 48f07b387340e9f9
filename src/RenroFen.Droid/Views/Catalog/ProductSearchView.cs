/*
 * Shows the Forms product search page as a fragment inside a native activity. On Back, the base
 * activity handles the press first, and then the view model's close command runs.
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
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ProductSearchView : BaseView
    {
        public override void OnBackPressed()
        {
            // The base handling runs first. The close command runs afterwards, and only when the
            // view model is a ProductSearchViewModel whose CloseCommand exists and can execute.
            base.OnBackPressed();

            if (ViewModel is ProductSearchViewModel viewModel)
            {
                var command = viewModel.CloseCommand;
                if (command != null && command.CanExecute(null))
                {
                    command.Execute(null);
                }
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.Hide();
            // The as cast yields null when the view model has another type, which leaves the page
            // without a view model.
            var page = new ProductSearchPage() { ViewModel = ViewModel as ProductSearchViewModel };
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
