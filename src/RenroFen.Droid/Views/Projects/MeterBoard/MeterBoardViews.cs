/*
 * Hosts the meter board screens as activities that wrap Xamarin.Forms pages, using the same steps
 * as the distribution board views. The fragment_container layout is set in OnViewModelSet, the
 * action bar is hidden, and the page is wrapped in a support fragment placed in contentLayout.
 * Back presses here never call base.OnBackPressed, so leaving a screen depends entirely on the
 * view model's CloseCommand. Two of the activities also write a BackViewType onto their view
 * model.
 */
using System.Windows.Input;
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.Fragment.App;
using RenroFen.Forms.Pages.Projects.MeterBoard;
using RenroFen.ViewModels.Projects.MeterBoard;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views.Projects.MeterBoard
{
    /// <summary>
    /// Orientation and screen size changes keep this activity alive instead of recreating it.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MetersView : BaseView
    {
        /// <summary>
        /// Because the default handling is skipped, the back press does nothing when the view model
        /// is another type, the command is null, or CanExecute(null) is false.
        /// </summary>
        public override void OnBackPressed()
        {
            if (ViewModel is MetersViewModel viewModel)
            {
                ICommand closeCommand = viewModel.CloseCommand;
                if (closeCommand != null && closeCommand.CanExecute(null)) closeCommand.Execute(null);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.Hide();

            var metersPage = new MetersPage
            {
                ViewModel = ViewModel as MetersViewModel
            };
            var fragment = metersPage.CreateSupportFragment(this);
            // Replace needs contentLayout from the fragment_container layout set in
            // OnViewModelSet.
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.contentLayout, fragment).Commit();
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.fragment_container);
        }
    }

    /// <summary>
    /// Hosts MeterProductsPage and, unlike MetersView, also passes a back target type to its view
    /// model.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MeterProductsView : BaseView
    {
        /// <summary>
        /// Same guarded close as MetersView, with no default back behaviour.
        /// </summary>
        public override void OnBackPressed()
        {
            if (ViewModel is MeterProductsViewModel viewModel)
            {
                ICommand closeCommand = viewModel.CloseCommand;
                if (closeCommand != null && closeCommand.CanExecute(null)) closeCommand.Execute(null);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.Hide();


            var meterProductsPage = new MeterProductsPage
            {
                ViewModel = ViewModel as MeterProductsViewModel
            };
            var fragment = meterProductsPage.CreateSupportFragment(this);
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.contentLayout, fragment).Commit();

            // Hands the view model the DistributionBoardMainView type after the fragment
            // transaction is committed. This happens only when the view model is a
            // MeterProductsViewModel.
            if (ViewModel is MeterProductsViewModel vm) 
                vm.BackViewType = typeof(RenroFen.Droid.Views.Projects.DistributionBoard.DistributionBoardMainView);
        }


        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.fragment_container);
        }
    }

    /// <summary>
    /// Hosts MeterBoardProjectsPage and sets its back target to MainView.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MeterBoardProjectsView : BaseView
    {
        /// <summary>
        /// Same guarded back handling as the other meter views, with no call to the default
        /// behaviour.
        /// </summary>
        public override void OnBackPressed()
        {
            if (ViewModel is MeterBoardProjectsViewModel viewModel)
            {
                ICommand closeCommand = viewModel.CloseCommand;
                if (closeCommand != null && closeCommand.CanExecute(null)) closeCommand.Execute(null);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.Hide();


            var meterBoardProjectsPage = new MeterBoardProjectsPage
            {
                ViewModel = ViewModel as MeterBoardProjectsViewModel
            };
            var fragment = meterBoardProjectsPage.CreateSupportFragment(this);
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.contentLayout, fragment).Commit();
        }


        /// <summary>
        /// Besides installing the layout, this sets BackViewType to MainView as soon as the view
        /// model is attached, not in OnCreate as MeterProductsView does. The as-cast result is
        /// dereferenced directly, so the view model must be a MeterBoardProjectsViewModel.
        /// </summary>
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.fragment_container);
            (ViewModel as MeterBoardProjectsViewModel).BackViewType = typeof(MainView);
        }
    }
}
