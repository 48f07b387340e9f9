/*
 * Activity that hosts the Xamarin.Forms EnclosureRowsPage as a support fragment inside
 * ViewPagerLayout. OnViewModelSet supplies the layout whose container OnCreate fills. Pressing
 * back finishes the base handling first and then asks the view model to close.
 */
using Android.Content.PM;
using Android.OS;
using Android.Speech;
using AndroidX.AppCompat.App;
using RenroFen.ViewModels.Projects.DistributionBoard.Enclosure;
using MvvmCross.Platforms.Android.Views;
using Plugin.CurrentActivity;
using Speech = Android.Speech;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Android.App;
using Xamarin.Forms.Platform.Android;
using RenroFen.Forms.Pages.Projects.DistributionBoard.Enclosure;

namespace RenroFen.Droid.Views.Projects.DistributionBoard.Enclosure
{
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = (ConfigChanges.ScreenSize | ConfigChanges.Orientation))]
    public class EnclosureRowsView : BaseView
    {
        /// <summary>
        /// After the base back handling, CloseCommand runs only for an EnclosureRowsViewModel with
        /// a non-null command whose CanExecute(null) is true.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            if (ViewModel is EnclosureRowsViewModel enclosureRowsViewModel && enclosureRowsViewModel.CloseCommand != null)
            {
                var command = enclosureRowsViewModel.CloseCommand;
                if (command.CanExecute(null))
                    command.Execute(null);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.SupportActionBar.Hide();
            var contentPage = new EnclosureRowsPage();
            // A view model of any other type reaches the page as null.
            contentPage.ViewModel = ViewModel as EnclosureRowsViewModel;

            var fragment = contentPage.CreateSupportFragment(this);
            // Replace removes any fragment already in the container.
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.viewPagerContainer, fragment).Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.ViewPagerLayout);
        }


    }
}
