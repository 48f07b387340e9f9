/*
 * Activity that shows SelectProductTypePage as a support fragment. OnViewModelSet sets
 * main_nav_activity as the content view. OnCreate places the page's fragment in MainLayout and
 * gives the page the activity's SelectProductTypeViewModel. Back runs the base handling first and
 * then the view model's CloseCommand.
 */
using Android.App;
using Android.Content.PM;
using RenroFen.Forms.Pages.Projects.WiringAccessoriesLabeling;
using RenroFen.ViewModels.Projects.WiringAccessoriesLabeling;
using System.Windows.Input;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views.Projects.WiringAccessoriesLabeling
{
    /// <summary>
    /// Listing ScreenSize and Orientation keeps the activity alive across rotation, so OnCreate is
    /// not repeated then.
    /// </summary>
    [Activity(           
           Theme = "@style/SchemaAppThemeCompat",
            ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class SelectProductTypeView : BaseView
    {    
        /// <summary>
        /// Base handling comes first. The CloseCommand step needs the expected view model type, a
        /// non-null command and CanExecute(null) returning true.
        /// </summary>
        public override void OnBackPressed() {
            base.OnBackPressed();

            if (this.ViewModel is SelectProductTypeViewModel viewModel)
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
            var page = new SelectProductTypePage()
            {
                ViewModel = this.ViewModel as SelectProductTypeViewModel
            };

            // If the activity's view model is not a SelectProductTypeViewModel, the as-cast gives
            // the page a null ViewModel.
            var fragment = page.CreateSupportFragment(this);

            // The MainLayout container is looked up in the content view set by OnViewModelSet.
            // Commit queues the replace.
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
