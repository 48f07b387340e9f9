/*
 * Shows PrivacyPage in a native activity. OnCreate hides the action bar, hands the page this
 * activity's view model and commits it as a fragment into the Resource.Id.content container, with
 * RestContent as the layout. Back runs the base handling, then the close command if
 * CanExecute(null) allows it.
 */
using System;
using System.Windows.Input;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using AndroidX.AppCompat.App;
using Google.Android.Material.Tabs;
using RenroFen.Forms.Pages.Settings;
using RenroFen.ViewModels.Settings;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views.Settings
{
    [Activity(Theme = "@style/SchemaAppThemeCompat",
      ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class PrivacyView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            // A view model of another type returns early; otherwise a null command, or one that
            // refuses to execute, is skipped.
            if (!(base.ViewModel is PrivacyViewModel viewModel))
                return;

            if (viewModel.CloseCommand is ICommand closeCommand && closeCommand.CanExecute(null))
            {
                closeCommand.Execute(null);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.Hide();


            // The as cast gives the page a null view model if the types differ.
            var privacyPage = new PrivacyPage(){ViewModel = base.ViewModel as PrivacyViewModel};
            var fragment = privacyPage.CreateSupportFragment(this);
            SupportFragmentManager
                .BeginTransaction()
                .Replace(Resource.Id.content, fragment)
                .Commit();



        }
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.RestContent);
        }
    }
}
