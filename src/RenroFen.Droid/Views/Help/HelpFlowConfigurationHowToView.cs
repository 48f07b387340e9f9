/*
 * Hosts a Xamarin.Forms help page inside a native Android activity. The layout is set when the
 * view model arrives. OnCreate then builds the page, gives it the same view model, and swaps it,
 * wrapped as a fragment, into the layout's container. Pressing back runs the default back handling
 * first and then the view model's close command.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

using AndroidX.Fragment.App;
using Xamarin.Forms.Platform.Android;
using RenroFen.ViewModels.Help;
using RenroFen.Forms.Pages.Help;

namespace RenroFen.Droid.Views.Help
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, Theme = "@style/SchemaAppThemeCompat")]
    public class HelpFlowConfigurationHowToView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            (ViewModel as HelpFlowConfigurationHowToViewModel)?.CloseCommand?.Execute(null);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Hides the native action bar, so only the Forms page content is shown.
            SupportActionBar.Hide();

            Forms.Pages.Help.HelpFlowConfigurationHowToPage contentPage = new Forms.Pages.Help.HelpFlowConfigurationHowToPage();
            // The as cast yields null when the activity's view model is another type, which leaves
            // the page without a view model.
            contentPage.ViewModel = ViewModel as HelpFlowConfigurationHowToViewModel;

            AndroidX.Fragment.App.FragmentManager fragmentManager = SupportFragmentManager;

            // Create new fragment and transaction
            AndroidX.Fragment.App.Fragment fragment = contentPage.CreateSupportFragment(this);

            // create new fragment transaction and add our Xamarin.Froms.View
            // wrapped as a fragment in the framelayout

            fragmentManager.BeginTransaction().Replace(Resource.Id.help_fragment_container, fragment).Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();

            SetContentView(Resource.Layout.help_custom_prompts);
        }
    }
}
