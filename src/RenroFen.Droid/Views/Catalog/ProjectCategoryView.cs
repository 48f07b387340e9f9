/*
 * Wraps the Forms project category page in a native activity by turning it into a support fragment
 * and placing it in the BaseView frame. Back is passed to the base activity, and then to the view
 * model's close command.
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
    /// Orientation and screen-size changes are handled in place, so the activity and its fragment
    /// survive rotation without being recreated.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ProjectCategoryView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            if (ViewModel is ProjectCategoryViewModel viewModel)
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
            var page = new ProjectCategoryPage() { ViewModel = ViewModel as ProjectCategoryViewModel };
            var fragment = page.CreateSupportFragment(this);
            // Replace looks up Resource.Id.frame in the content view, so the BaseView layout set
            // in OnViewModelSet has to be in place before this transaction commits.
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
