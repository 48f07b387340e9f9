/*
 * Hosts the label printing options page from the Settings pages in an Android activity. The
 * activity's view model is cast to the Settings view model type and passed to the page, which is
 * shown as a fragment.
 */
using Android.App;
using RenroFen.Forms.Pages.Settings;
using RenroFen.ViewModels.Projects;
using System;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views.Projects
{
    [Activity(Theme = "@style/SchemaAppThemeCompat",
              ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class LabelPrintingOptionsView : BaseView
    {
        public override void OnBackPressed()
        {
            // Default back handling comes first. The close command then runs with no CanExecute
            // check, and it is skipped when the view model or the command is null.
            base.OnBackPressed();
            (ViewModel as RenroFen.ViewModels.Settings.LabelPrintingOptionsViewModel)?.CloseCommand?.Execute(null);
        }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            this.SupportActionBar.Hide();
            var formsPage = new LabelPrintingOptionsPage();

            formsPage.ViewModel = ViewModel as RenroFen.ViewModels.Settings.LabelPrintingOptionsViewModel;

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
