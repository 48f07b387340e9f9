/*
 * Hosts AddAlbumPicturePage in an Android activity that shares its view model with the page.
 * OnCreate converts the page to an AndroidX fragment and puts it into Resource.Id.content, with
 * RestContent set as the layout in OnViewModelSet.
 */
using System.Windows.Input;
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.AppCompat.App;
using RenroFen.Forms.Pages.Showroom;
using RenroFen.ViewModels.Showroom;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views.Showroom
{
    [Activity(Theme = "@style/SchemaAppThemeCompat",
          ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class AddAlbumPictureView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            
            // After the base back handling, the close command runs only if the view model is an
            // AddAlbumPictureViewModel, the command exists and CanExecute(null) is true.
            if ((base.ViewModel as AddAlbumPictureViewModel)?.CloseCommand is ICommand closeCommand && closeCommand.CanExecute(null))
                closeCommand.Execute(null);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();
            
            var addAlbumPicturePage = new AddAlbumPicturePage(){ViewModel = base.ViewModel as AddAlbumPictureViewModel};
            var fragment = addAlbumPicturePage.CreateSupportFragment(this);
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
