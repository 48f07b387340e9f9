/*
 * Activity that presents ConsumerUnitPage, a Xamarin.Forms page, as a fragment in the BaseView
 * layout and binds it to the activity's ConsumerUnitViewModel. Unlike the other views here, it
 * routes the back button entirely to the view model.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Xamarin.Forms.Platform.Android;
using RenroFen.ViewModels.Projects.ConsumerUnit;
using RenroFen.Forms.Pages.Projects;

namespace RenroFen.Droid.Views
{
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsumerUnitView : BaseView
    {
        /// <summary>
        /// base.OnBackPressed is never called, so the activity leaves only if BackCommand navigates
        /// away. If the view model is of another type, or the command is null or cannot execute,
        /// pressing back does nothing.
        /// </summary>
        public override void OnBackPressed()
        {
            if (ViewModel is ConsumerUnitViewModel viewModel)
            {
                var backCommand = viewModel.BackCommand;
                if (backCommand?.CanExecute(null) == true)
                    backCommand.Execute(null);
            }
        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            var currentPage = new ConsumerUnitPage
            {
                ViewModel = ViewModel as ConsumerUnitViewModel
            };

            var currentPageFragment = currentPage.CreateSupportFragment(this);
            SupportFragmentManager.BeginTransaction()
                                  .Replace(Resource.Id.frame, currentPageFragment)
                                  .Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.BaseView);
        }
    }
}
