/*
 * Hosts the Xamarin.Forms account page in an Android activity: the forms_base layout is loaded
 * when the view model is set, and OnCreate commits the page, bound to that view model, into
 * frame_layout as a fragment.
 */
using Android.App;
using Android.OS;
using RenroFen.ViewModels.Account;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views
{
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.Orientation)]
    public class MyAccountView : BaseView
    {
        public override void OnBackPressed()
        {
            // After the base handling, the close command runs whenever the view model is a
            // MyAccountViewModel and the command is non-null; CanExecute is not consulted here.
            base.OnBackPressed();
            (ViewModel as MyAccountViewModel)?.CloseCommand?.Execute(null);
        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.SupportActionBar.Hide();
            var page = new RenroFen.Forms.Pages.MyAccountPage();
            page.ViewModel = ViewModel as MyAccountViewModel;

            var fragment = page.CreateSupportFragment(this);
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.frame_layout, fragment).Commit();
        }
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.forms_base);
        }
    }
}
