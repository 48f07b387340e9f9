/*
 * Hosts a ListPickerPage inside a popup activity. During base.OnCreate the popup_view layout is
 * set through OnViewModelSet, so content_frame already exists when the rest of OnCreate places the
 * page's fragment there. Back runs the base handling, then the view model's close command.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using RenroFen.Forms.Pages.Options;
using RenroFen.ViewModels.Options;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views
{
    /// <summary>
    /// Hosts the Forms ListPickerPage as a popup, as GroupedListPickerView hosts the grouped one.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ListPickerView : BaseView
    {
        public override void OnBackPressed()
        {
            // The close command runs only after the base handling, and only when the view model is
            // a ListPickerViewModel whose command can execute.
            base.OnBackPressed();

            // Back answers the caller with no choice.
            if (ViewModel is ListPickerViewModel vm && vm.CloseCommand.CanExecute(null))
                vm.CloseCommand.Execute(null);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            // The cast gives null when the view model is of another type, so the page then starts
            // with no view model.
            var page = new ListPickerPage { ViewModel = ViewModel as ListPickerViewModel };
            SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.content_frame, page.CreateSupportFragment(this))
                .Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            // The layout must be set here, inside base.OnCreate, because OnCreate looks up
            // content_frame in it right after the base call returns.
            SetContentView(Resource.Layout.popup_view);
        }
    }
}
