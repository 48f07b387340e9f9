/*
 * Hosts the Xamarin.Forms CommunicationBoxInfoDetailsPage in an Android activity that shares its
 * view model with the page. The page becomes an AndroidX fragment placed in the
 * Resource.Id.content container, with RestContent as the activity layout. Back navigation runs the
 * base handling and then the view model's close command if CanExecute(null) allows it.
 */
using System.Windows.Input;
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.AppCompat.App;
using RenroFen.Forms.Pages.Projects.DistributionBoard;
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views.DistributionBoard
{
    /// <summary>
    /// Screen size and orientation are listed as handled changes, so Android does not recreate the
    /// activity on rotation and OnCreate and its fragment transaction do not run again.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat",
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class CommunicationBoxInfoDetailsView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            if ((base.ViewModel as CommunicationBoxInfoDetailsViewModel)?.CloseCommand is ICommand closeCommand && closeCommand.CanExecute(null))
                closeCommand.Execute(null);
        }
        
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.Hide();
            var communicationBoxInfoDetailsPage = new CommunicationBoxInfoDetailsPage() {ViewModel = base.ViewModel as CommunicationBoxInfoDetailsViewModel};
            var fragment = communicationBoxInfoDetailsPage.CreateSupportFragment(this);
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
