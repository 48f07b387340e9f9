/*
 * Android activity that shows the Xamarin.Forms FlowR2SystemPage as a support fragment and sends
 * the back button to the view model's CloseCommand. OnViewModelSet sets main_nav_activity as the
 * content view. OnCreate puts the page's fragment into the MainLayout container and hands the page
 * the activity's FlowR2SystemViewModel.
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
    /// Listing ScreenSize and Orientation tells Android not to recreate the activity on rotation,
    /// so OnCreate and the fragment transaction do not run again then.
    /// </summary>
    [Activity(           
           Theme = "@style/SchemaAppThemeCompat",
            ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class FlowR2SystemView : BaseView
    {    
        /// <summary>
        /// Base back handling is not called. Back does nothing unless the view model is a
        /// FlowR2SystemViewModel with a CloseCommand whose CanExecute(null) returns true.
        /// </summary>
        public override void OnBackPressed() {
            if (this.ViewModel is FlowR2SystemViewModel viewModel)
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
            var page = new FlowR2SystemPage()
            {
                ViewModel = this.ViewModel as FlowR2SystemViewModel
            };

            // If the activity's view model is not a FlowR2SystemViewModel, the as-cast gives the
            // page a null ViewModel.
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
