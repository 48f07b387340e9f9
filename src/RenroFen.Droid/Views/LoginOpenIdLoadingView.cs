/*
 * Hosts the Xamarin.Forms OpenID login loading page in an Android activity. The forms_base layout
 * is loaded when the view model is set, OnCreate commits the page into frame_layout as a fragment,
 * and back presses run the view model's close command after the base handling.
 */
using Android.App;
using Android.OS;
using System;
using RenroFen.ViewModels;
using Xamarin.Forms.Platform.Android;
using Android.Runtime;
using Android.Content.PM;

namespace RenroFen.Droid.Views
{
    /// <summary>
    /// SingleTask keeps at most one instance in its task and routes later launches to that
    /// instance, while NoHistory removes the activity from the back stack once the user leaves it,
    /// so back never returns to this loading screen.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat", LaunchMode = LaunchMode.SingleTask, NoHistory = true, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.Orientation)]
    public class LoginOpenIdLoadingView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            if (ViewModel is LoginOpenIdLoadingViewModel vm)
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
            var page = new RenroFen.Forms.Pages.LoginOpenIdLoadingPage();
            page.ViewModel = ViewModel as LoginOpenIdLoadingViewModel;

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
