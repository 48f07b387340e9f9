/*
 * Hosts the wizard page inside an Android activity. The activity's view model is bound to a new
 * page, and the page is embedded as a support fragment in the base layout's content frame. Back
 * runs the default handling and then the view model's close command.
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
    public class WizardView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // The close command runs only if the view model is a WizardViewModel and its command
            // exists and reports that it can execute.
            WizardViewModel viewModel = ViewModel as WizardViewModel;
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
            var formsPage = new WizardPage();

            formsPage.ViewModel = ViewModel as WizardViewModel;

            var fragment = formsPage.CreateSupportFragment(this);
            // The fragment goes into content_frame from base_content. Commit applies the change
            // asynchronously, after OnCreate returns.
            this.SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, fragment).Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.base_content);
        }
    }
}
