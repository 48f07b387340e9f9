/*
 * Hosts the mechanism options page in an Android activity. The activity's view model is assigned
 * to a new page, which is then wrapped as a support fragment and swapped into the base layout's
 * content frame. Back performs the default handling and then invokes the view model's close
 * command.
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
    public class MechanismOptionsView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // The close command runs only when the view model is a MechanismOptionsViewModel and
            // its command is present and reports it can execute.
            MechanismOptionsViewModel viewModel = ViewModel as MechanismOptionsViewModel;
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
            var formsPage = new MechanismOptionsPage();

            formsPage.ViewModel = ViewModel as MechanismOptionsViewModel;

            var fragment = formsPage.CreateSupportFragment(this);
            // Replace removes any fragment already in content_frame before adding this one, and
            // Commit schedules the change to run later.
            this.SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, fragment).Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.base_content);
        }
    }
}
