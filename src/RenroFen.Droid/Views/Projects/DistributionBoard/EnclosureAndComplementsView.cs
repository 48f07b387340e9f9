/*
 * Activity that embeds the Xamarin.Forms EnclosureAndComplementsPage as a support fragment in the
 * container of ViewPagerLayout. The layout comes from OnViewModelSet. Back runs the base handling
 * and then the typed view model's close command.
 */
using Android.Content.PM;
using Android.OS;
using Android.Speech;
using AndroidX.AppCompat.App;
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

namespace RenroFen.Droid.Views.Projects.DistributionBoard
{
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = (ConfigChanges.ScreenSize | ConfigChanges.Orientation))]
    public class EnclosureAndComplementsView : BaseView
    {
        /// <summary>
        /// CloseCommand runs only if the view model is an EnclosureAndComplementsViewModel, the
        /// command exists and CanExecute(null) returns true.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            if (ViewModel is EnclosureAndComplementsViewModel enclosureAndComplementsViewModel && enclosureAndComplementsViewModel.CloseCommand != null)
            {
                var command = enclosureAndComplementsViewModel.CloseCommand;
                if (command.CanExecute(null))
                    command.Execute(null);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The Forms page draws its own content, so the native action bar is hidden.
            this.SupportActionBar.Hide();
            var contentPage = new EnclosureAndComplementsPage();
            // The as-cast yields null if the view model has another type.
            contentPage.ViewModel = ViewModel as EnclosureAndComplementsViewModel;

            var fragment = contentPage.CreateSupportFragment(this);
            // The fragment fills viewPagerContainer and replaces whatever was there.
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.viewPagerContainer, fragment).Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.ViewPagerLayout);
        }
    }
}
