/*
 * Embeds the Forms initialization help page in an Android activity. OnViewModelSet sets the
 * layout, and OnCreate builds the page, passes it the activity's view model and puts it, wrapped
 * as a fragment, into help_fragment_container. Back closes the activity through the default
 * handling and also executes the view model's close command.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.Fragment.App;

using RenroFen.ViewModels.Help;
using RenroFen.Forms.Pages.Help;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views.Help
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, Theme = "@style/SchemaAppThemeCompat")]
    public class HelpFlowConfigurationInitializationView : BaseView
    {
        public override void OnBackPressed()
        {
            // Default back handling runs before the close command. The ?. chain skips the command
            // when the view model is not this type or has no command.
            base.OnBackPressed();

            (ViewModel as HelpFlowConfigurationInitializationViewModel)?.CloseCommand?.Execute(null);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.Hide();

            Forms.Pages.Help.HelpFlowConfigurationInitializationPage contentPage = new Forms.Pages.Help.HelpFlowConfigurationInitializationPage();
            // The page shares this activity's view model, or gets null if the view model is of
            // another type.
            contentPage.ViewModel = ViewModel as HelpFlowConfigurationInitializationViewModel;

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
