/*
 * Activity that hosts SelectRangePage in a support fragment. OnViewModelSet sets main_nav_activity
 * as the layout. OnCreate puts the page's fragment into MainLayout and gives the page the
 * activity's SelectRangeViewModel. Back presses go to the base handling and then to CloseCommand.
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
    /// Because screen size and orientation changes are declared, rotation does not recreate the
    /// activity or its fragment.
    /// </summary>
    [Activity(           
           Theme = "@style/SchemaAppThemeCompat",
            ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class SelectRangeView : BaseView
    {    
        /// <summary>
        /// The base call runs before the command check. When CloseCommand is missing or
        /// CanExecute(null) is false, only the base handling takes effect.
        /// </summary>
        public override void OnBackPressed() {
            base.OnBackPressed();

            if (this.ViewModel is SelectRangeViewModel viewModel)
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
            var page = new SelectRangePage()
            {
                ViewModel = this.ViewModel as SelectRangeViewModel
            };

            // The page is built on the activity's view model. A view model of another type arrives
            // as null through the as-cast.
            var fragment = page.CreateSupportFragment(this);

            // Replace removes any fragment already in MainLayout. Commit schedules the change
            // instead of running it at once.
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
