/*
 * Presents the project shopping list page inside an Android activity. The activity's view model is
 * bound to the page, and the page is embedded as a fragment in the base layout. Back is handled
 * only through the view model's close command.
 */
using Android.App;
using RenroFen.Forms.Pages.Projects;
using RenroFen.ViewModels.Projects.ShoppingList;
using System;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views.Projects
{
    [Activity(Theme = "@style/SchemaAppThemeCompat",
              ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ProjectShoppingListView : BaseView
    {
        public override void OnBackPressed()
        {
            // base.OnBackPressed is never called here, so the default back handling does not run.
            // If the view model is absent or the command cannot execute, Back does nothing.
            ProjectShoppingListViewModel viewModel = ViewModel as ProjectShoppingListViewModel;
            if (viewModel != null)
            {
                var command = viewModel.CloseCommand;
                if (command != null && command.CanExecute(null))
                {
                    command.Execute(null);
                }
            }
        }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            this.SupportActionBar.Hide();
            var formsPage = new ProjectShoppingListPage();

            // The page receives null if the view model is not a ProjectShoppingListViewModel.
            formsPage.ViewModel = ViewModel as ProjectShoppingListViewModel;

            var fragment = formsPage.CreateSupportFragment(this);
            this.SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, fragment).Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.base_content);
        }
    }
}
