/*
 * Presents the Xamarin.Forms project-info editor inside an Android activity. The forms_base layout
 * is loaded when the view model is set, OnCreate commits the page into its frame_layout as a
 * fragment, and back presses end with the view model's close command. Unlike the plain hosts, it
 * also makes the window resize for the on-screen keyboard.
 */
using System;
using Android.App;
using Android.OS;
using RenroFen.Droid.Views;
using RenroFen.ViewModels.Projects;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views
{
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.Orientation)]
    public class EditProjectInfoView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            if (ViewModel is EditProjectInfoViewModel vm)
            {
                var closeCmd = vm.CloseCommand;
                if(closeCmd != null && closeCmd.CanExecute(null))
                {
                    closeCmd.Execute(null);
                }
            }
        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.SupportActionBar.Hide();
            var page = new RenroFen.Forms.Pages.Projects.EditProjectInfoPage();
            page.ViewModel = ViewModel as EditProjectInfoViewModel;

            var fragment = page.CreateSupportFragment(this);
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.frame_layout, fragment).Commit();
            // AdjustResize shrinks the window when the soft keyboard opens, so fields low on the
            // form stay visible instead of being covered.
            Window.SetSoftInputMode(global::Android.Views.SoftInput.AdjustResize);
        }
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.forms_base);
        }
    }
}
