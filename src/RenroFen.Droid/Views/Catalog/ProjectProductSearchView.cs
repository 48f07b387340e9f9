/*
 * Embeds the Forms project product search page in a native activity as a support fragment inside
 * the BaseView frame. After the base Back handling, the view model's close command is executed if
 * one is present and allowed.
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
    public class ProjectProductSearchView : BaseView
    {
        public override void OnBackPressed()
        {
            // Base handling comes before the command. The command is reached only when the view
            // model is a ProjectProductSearchViewModel.
            base.OnBackPressed();

            if (ViewModel is ProjectProductSearchViewModel viewModel)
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
            // The page receives null as its view model if the activity's view model is not a
            // ProjectProductSearchViewModel.
            var page = new ProjectProductSearchPage() { ViewModel = ViewModel as ProjectProductSearchViewModel };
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
