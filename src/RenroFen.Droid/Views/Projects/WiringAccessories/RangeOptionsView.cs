/*
 * Presents the range options page inside an Android activity. The activity's view model is given
 * to a new page, and the page is embedded as a fragment in the base layout. Back triggers default
 * handling and then the view model's close command.
 */
using Android.App;
using RenroFen.Forms.Pages.Projects.WiringAccessories;
using RenroFen.ViewModels.WiringAccessories;
using System;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views.Projects.WiringAccessories
{
    [Activity(Theme = "@style/SchemaAppThemeCompat",
              ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class RangeOptionsView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // RangeOptionsViewModel comes from the WiringAccessories view model namespace. The
            // cast gives null for any other type, and then the close command is skipped.
            RangeOptionsViewModel viewModel = ViewModel as RangeOptionsViewModel;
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
            var formsPage = new RangeOptionsPage();

            // The view model is set on the page before the page becomes a fragment, so the
            // fragment starts with it.
            formsPage.ViewModel = ViewModel as RangeOptionsViewModel;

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
