/*
 * Embeds the inventory add-picture page in an Android activity. OnViewModelSet loads the base
 * layout, and OnCreate binds the view model to the page and commits the page as a fragment into
 * that layout's frame.
 */
using System;
using Android.App;
using RenroFen.Forms.Pages.Projects.WiringAccessories;
using RenroFen.ViewModels.Projects.WiringAccessories;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views.Projects.WiringAccessories
{
    [Activity(Theme = "@style/SchemaAppThemeCompat",
              ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class InventoryAddPictureView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            InventoryAddPictureViewModel viewModel = ViewModel as InventoryAddPictureViewModel;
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
            var formsPage = new InventoryAddPicturePage();

            // A ViewModel that is null, or is not an InventoryAddPictureViewModel, leaves the
            // page's ViewModel null.
            formsPage.ViewModel = ViewModel as InventoryAddPictureViewModel;

            // The page's ViewModel is assigned before CreateSupportFragment, so the fragment is
            // built from a page that already has it.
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
