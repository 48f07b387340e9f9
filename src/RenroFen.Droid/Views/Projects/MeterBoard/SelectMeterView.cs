/*
 * Activity that shows SelectMeterPage in a support fragment and maps the back button onto the view
 * model's CloseCommand. OnViewModelSet sets main_nav_activity as the content view. OnCreate
 * attaches the page, built around the activity's SelectMeterViewModel, to the MainLayout
 * container.
 */
using Android.App;
using Android.Content.PM;
using RenroFen.Forms.Pages.Projects.MeterBoard;
using RenroFen.ViewModels.Projects.MeterBoard;
using System.Windows.Input;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views.Projects.MeterBoard
{
    /// <summary>
    /// ScreenSize and Orientation are declared so the activity survives rotation instead of running
    /// OnCreate again.
    /// </summary>
    [Activity(           
           Theme = "@style/SchemaAppThemeCompat",
            ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class SelectMeterView : BaseView
    {    
        /// <summary>
        /// Back ignores the base handling and acts only when CloseCommand exists and
        /// CanExecute(null) is true.
        /// </summary>
        public override void OnBackPressed() {
            if (this.ViewModel is SelectMeterViewModel viewModel)
            {
                if (viewModel.CloseCommand is ICommand closeCommand)
                {
                    if (closeCommand.CanExecute(null))
                    {
                        closeCommand.Execute(null);
                    }
                }
            }
        }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            this.SupportActionBar.Hide();

            // add the fragment
            var page = new SelectMeterPage()
            {
                ViewModel = this.ViewModel as SelectMeterViewModel
            };

            // The as-cast in the initializer gives the page a null ViewModel if the activity's
            // view model has another type.
            var fragment = page.CreateSupportFragment(this);

            this.SupportFragmentManager
                .BeginTransaction()
                .Replace(Resource.Id.MainLayout, fragment)
                .Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();

            this.SetContentView(Resource.Layout.main_nav_activity);
        }
    }
}
