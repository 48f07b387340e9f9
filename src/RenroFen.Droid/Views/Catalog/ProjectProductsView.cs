/*
 * Hosts the Forms project products page in a native activity by turning it into a support fragment
 * and swapping it into the BaseView frame. Back triggers the base handling and then the view
 * model's CloseCommand.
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
    /// Declaring these configuration changes keeps Android from restarting the activity on
    /// rotation, so the fragment and its page stay alive.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ProjectProductsView : BaseView
    {

        public override  void OnBackPressed()
        {
            base.OnBackPressed();

            if (ViewModel is ProjectProductsViewModel viewModel)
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
            var page = new ProjectProductsPage() { ViewModel = ViewModel as ProjectProductsViewModel };
            var fragment = page.CreateSupportFragment(this);
            // Replace swaps in the new fragment in place of whatever the frame held, and Commit
            // schedules the transaction rather than running it immediately.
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
