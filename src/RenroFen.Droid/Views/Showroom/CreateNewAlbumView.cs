/*
 * Shows CreateNewAlbumPage inside an Android activity. The page takes this activity's view model
 * and becomes an AndroidX fragment committed into Resource.Id.content, with RestContent set as the
 * layout in OnViewModelSet. Back runs the base handling, then the view model's close command if
 * CanExecute(null) is true.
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
    /// <summary>
    /// The activity handles screen size and orientation changes itself, so rotation does not
    /// recreate the activity or its page.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat",
          ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class CreateNewAlbumView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            if ((base.ViewModel as CreateNewAlbumViewModel)?.CloseCommand is ICommand closeCommand && closeCommand.CanExecute(null))
                closeCommand.Execute(null);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            var contentLayout = FindViewById<Android.Widget.FrameLayout>(Resource.Id.content);
            
            var createNewAlbumPage = new CreateNewAlbumPage(){ViewModel = base.ViewModel as CreateNewAlbumViewModel};
            var fragment = createNewAlbumPage.CreateSupportFragment(this);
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
