/*
 * Hosts the shopping list products page in an Android activity. The activity's view model is
 * passed to a new page, and the page is committed as a fragment into the base layout's content
 * frame. Back triggers the default handling followed by the view model's close command.
 */
using Android.App;
using RenroFen.Forms.Pages.Projects;
using RenroFen.ViewModels.Projects;
using System;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views.Projects
{
    [Activity(Theme = "@style/SchemaAppThemeCompat",
              ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ShoppingListProductsView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // The command runs only when the view model is a ShoppingListProductsViewModel whose
            // close command exists and reports that it can execute with a null parameter.
            ShoppingListProductsViewModel viewModel = ViewModel as ShoppingListProductsViewModel;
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
            var formsPage = new ShoppingListProductsPage();

            formsPage.ViewModel = ViewModel as ShoppingListProductsViewModel;

            var fragment = formsPage.CreateSupportFragment(this);
            // content_frame comes from the base_content layout set in OnViewModelSet; the
            // transaction needs that container to exist.
            this.SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, fragment).Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.base_content);
        }
    }
}
