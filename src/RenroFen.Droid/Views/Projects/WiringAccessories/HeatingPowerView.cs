/*
 * Hosts the heating power page in an Android activity. The activity's view model, cast to
 * HeatingPowerViewModel, is given to a new page. That page is then turned into a support fragment
 * and placed in the base layout's content frame.
 */
using Android.App;
using RenroFen.Forms.Pages.Projects.WiringAccessories;
using RenroFen.ViewModels.Projects.WiringAccessories;
using RenroFen.ViewModels.WiringAccessories;
using System;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views.Projects.WiringAccessories
{
    [Activity(Theme = "@style/SchemaAppThemeCompat",
              ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class HeatingPowerView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // The close command runs only after the default back handling has finished, and only
            // if the command exists and CanExecute(null) returns true.
            HeatingPowerViewModel viewModel = ViewModel as HeatingPowerViewModel;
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

            // The support action bar is hidden before the page is embedded, so the page appears
            // without it.
            this.SupportActionBar.Hide();
            var formsPage = new HeatingPowerPage();

            formsPage.ViewModel = ViewModel as HeatingPowerViewModel;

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
