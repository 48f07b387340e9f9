/*
 * Activity that hosts MeterBoardConfiguratorPage in a support fragment and maps the back button
 * onto CloseCommand. OnViewModelSet loads main_nav_activity and sets the view model's
 * BackViewType. OnCreate builds the page around the same view model and swaps its fragment into
 * MainLayout.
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
    /// Handling screen size and orientation changes itself keeps this activity and its fragment
    /// from being rebuilt when the device turns.
    /// </summary>
    [Activity(           
           Theme = "@style/SchemaAppThemeCompat",
            ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MeterBoardConfiguratorView : BaseView
    {    
        /// <summary>
        /// Without a base call, the system's default back action never runs here. Only an
        /// executable CloseCommand reacts to the key.
        /// </summary>
        public override void OnBackPressed() 
        {
            if (this.ViewModel is MeterBoardConfiguratorViewModel viewModel)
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
            var page = new MeterBoardConfiguratorPage()
            {
                ViewModel = this.ViewModel as MeterBoardConfiguratorViewModel
            };

            // CreateSupportFragment wraps the Forms page so the activity's SupportFragmentManager
            // can hold it.
            var fragment = page.CreateSupportFragment(this);

            this.SupportFragmentManager
                .BeginTransaction()
                .Replace(Resource.Id.MainLayout, fragment)
                .Commit();
        }

        /// <summary>
        /// The view model is cast with as and used directly. If it is not a
        /// MeterBoardConfiguratorViewModel, setting BackViewType to typeof(MainView) throws
        /// NullReferenceException.
        /// </summary>
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();

            this.SetContentView(Resource.Layout.main_nav_activity);

            (this.ViewModel as MeterBoardConfiguratorViewModel).BackViewType = typeof(MainView);
        }
    }
}
