/*
 * Activity that embeds FullscreenCarouselPage from the custom controls as a fragment in the
 * BaseView layout and gives it this activity's FullscreenCarouselViewModel. Pressing back runs the
 * default behaviour, then the view model's CloseCommand when it is present and executable.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Xamarin.Forms.Platform.Android;
using RenroFen.ViewModels;
using Android.Runtime;
using RenroFen.Forms.CustomControls;
using AndroidX.Fragment.App;

namespace RenroFen.Droid.Views
{
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class FullscreenCarouselView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            if (ViewModel is FullscreenCarouselViewModel viewModel)
            {
                var closeCommand = viewModel.CloseCommand;
                if (closeCommand?.CanExecute(null) == true)
                    closeCommand.Execute(null);
            }
        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.Hide();

            // If the view model is not a FullscreenCarouselViewModel, the as cast leaves the page
            // without one.
            var currentPage = new FullscreenCarouselPage
            { ViewModel = ViewModel as FullscreenCarouselViewModel };

            var fragment = currentPage.CreateSupportFragment(this);
            SupportFragmentManager.BeginTransaction()
                                  .Replace(Resource.Id.frame, fragment)
                                  .Commit();
        }

        /// <summary>
        /// Loads BaseView as the content view, because the fragment transaction in OnCreate needs
        /// its frame container.
        /// </summary>
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();

            SetContentView(Resource.Layout.BaseView);
        }
    }
}
