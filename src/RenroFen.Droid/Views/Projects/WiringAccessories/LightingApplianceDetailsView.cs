/*
 * Shows the lighting appliance details page inside an Android activity. OnViewModelSet loads the
 * base layout, and OnCreate binds the view model to a new page and commits it as a fragment into
 * that layout. Back runs default handling, then the close command.
 */
using Android.App;
using RenroFen.Forms.Pages.Projects.WiringAccessories;
using RenroFen.ViewModels.Projects.WiringAccessories;
using System;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views.Projects.WiringAccessories
{
    [Activity(Theme = "@style/SchemaAppThemeCompat",
              ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class LightingApplianceDetailsView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // A view model that is null or of another type means the close command is never looked
            // up.
            LightingApplianceDetailsViewModel viewModel = ViewModel as LightingApplianceDetailsViewModel;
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
            var formsPage = new LightingApplianceDetailsPage();

            // The page receives null if the ViewModel is not a LightingApplianceDetailsViewModel.
            formsPage.ViewModel = ViewModel as LightingApplianceDetailsViewModel;

            var fragment = formsPage.CreateSupportFragment(this);
            this.SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, fragment).Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            // This layout supplies the content_frame container that OnCreate fills with the page
            // fragment.
            SetContentView(Resource.Layout.base_content);
        }
    }
}
