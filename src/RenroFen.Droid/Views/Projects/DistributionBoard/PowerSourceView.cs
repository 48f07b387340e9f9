/*
 * Activity hosting the Forms PowerSourcePage as a support fragment inside ViewPagerLayout. Back
 * runs the base handling and then the view model's close command.
 */
using Android.Content.PM;
using Android.OS;
using Android.Speech;
using RenroFen.ViewModels.Projects.DistributionBoard;
using MvvmCross.Platforms.Android.Views;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Plugin.CurrentActivity;
using Speech = Android.Speech;
using Android.App;
using Xamarin.Forms.Platform.Android;
using RenroFen.Forms.Pages.Projects.DistributionBoard;
using Android.Views;
using System;
using MvvmCross;
using AndroidX.AppCompat.App;

namespace RenroFen.Droid.Views.Projects.DistributionBoard
{
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = (ConfigChanges.ScreenSize | ConfigChanges.Orientation))]
    public class PowerSourceView : BaseView
    {
        public override void OnBackPressed()
        {
            // Unlike the sibling views, there is no CanExecute check. Execute runs whenever the
            // view model is a PowerSourceViewModel with a non-null CloseCommand.
            base.OnBackPressed();
            (ViewModel as PowerSourceViewModel)?.CloseCommand?.Execute(null);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.SupportActionBar.Hide();
            var contentPage = new PowerSourcePage();
            // A view model of another type gives the page null.
            contentPage.ViewModel = ViewModel as PowerSourceViewModel;

            var fragment = contentPage.CreateSupportFragment(this);
            // The fragment replaces any content of viewPagerContainer.
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.viewPagerContainer, fragment).Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.ViewPagerLayout);
        }
    }
}
