/*
 * Hosts each distribution-board screen as an Android activity that wraps a Xamarin.Forms page.
 * Every activity follows the same sequence. OnViewModelSet installs the fragment_container layout.
 * OnCreate hides the support action bar, builds the Forms page around the view model cast to its
 * concrete type, turns the page into a support fragment and swaps it into contentLayout. A back
 * press first runs the default activity handling and then invokes the view model's CloseCommand.
 * Only the main board activity keeps its page in a field, so it can remove bindings when it is
 * destroyed for good.
 */
using System.Windows.Input;
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.Fragment.App;
using MvvmCross;
using MvvmCross.Base;
using RenroFen.Forms.Pages.Projects.DistributionBoard;
using RenroFen.ViewModels;
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms.Platform.Android;

namespace RenroFen.Droid.Views.Projects.DistributionBoard
{
    /// <summary>
    /// Orientation and ScreenSize changes are handled in place, so rotating the device keeps this
    /// activity instance and does not rerun OnCreate or rebuild the fragment.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MoveProductView : BaseView
    {
        /// <summary>
        /// Runs the default back handling before the command. Here CloseCommand runs without a
        /// CanExecute check, and the null-conditional chain makes the call a no-op when the view
        /// model is another type or has no command.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            (ViewModel as MoveProductViewModel)?.CloseCommand?.Execute(null);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            // Casting with as leaves the page's ViewModel null, rather than throwing here, when
            // the activity holds a view model of another type.
            var page = new MoveProductPage
            {
                ViewModel = ViewModel as MoveProductViewModel
            };
            // CreateSupportFragment turns the Forms page into an AndroidX fragment that uses this
            // activity as its context.
            var fragment = page.CreateSupportFragment(this);
            // Replace removes any fragment already in contentLayout and inserts the new one.
            // Commit only schedules the transaction, so contentLayout must be in the view
            // hierarchy when the transaction later runs.
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.contentLayout, fragment).Commit();
        }


        /// <summary>
        /// Sets fragment_container as the content view. It is the only source of the contentLayout
        /// container that the fragment transaction in OnCreate targets.
        /// </summary>
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.fragment_container);
        }
    }

    /// <summary>
    /// Same hosting pattern as MoveProductView, here for the complements household trunking details
    /// page.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ComplementsHouseholdTrunkingDetailsView : BaseView
    {
        /// <summary>
        /// Unlike MoveProductView, the close command runs only when it exists and CanExecute(null)
        /// returns true. Otherwise the back press does only the default handling.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            if (ViewModel is ComplementsHouseholdTrunkingDetailsViewModel viewModel)
            {
                ICommand closeCommand = viewModel.CloseCommand;
                if (closeCommand != null && closeCommand.CanExecute(null)) closeCommand.Execute(null);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            var page = new ComplementsHouseholdTrunkingDetailsPage
            {
                ViewModel = ViewModel as ComplementsHouseholdTrunkingDetailsViewModel
            };
            var fragment = page.CreateSupportFragment(this);
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.contentLayout, fragment).Commit();
        }


        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.fragment_container);
        }
    }

    /// <summary>
    /// Hosts the communication box customization page with the same layout, fragment and guarded
    /// close sequence.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class CommunicationBoxMainCustomizationView : BaseView
    {
        /// <summary>
        /// Default back handling first, then CloseCommand only if it is non-null and executable.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            if (ViewModel is CommunicationBoxMainCustomizationViewModel viewModel)
            {
                ICommand closeCommand = viewModel.CloseCommand;
                if (closeCommand != null && closeCommand.CanExecute(null)) closeCommand.Execute(null);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            var page = new CommunicationBoxMainCustomizationPage
            {
                ViewModel = ViewModel as CommunicationBoxMainCustomizationViewModel
            };
            var fragment = page.CreateSupportFragment(this);
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.contentLayout, fragment).Commit();
        }


        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.fragment_container);
        }
    }

    /// <summary>
    /// Follows the shared pattern with HouseholdTrunkingPage as the hosted Forms page.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class HouseholdTrunkingView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            if (ViewModel is HouseholdTrunkingViewModel viewModel)
            {
                ICommand closeCommand = viewModel.CloseCommand;
                if (closeCommand != null && closeCommand.CanExecute(null)) closeCommand.Execute(null);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            var householdTrunkingPage = new HouseholdTrunkingPage
            {
                ViewModel = ViewModel as HouseholdTrunkingViewModel
            };
            var fragment = householdTrunkingPage.CreateSupportFragment(this);
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.contentLayout, fragment).Commit();
        }


        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.fragment_container);
        }
    }

    /// <summary>
    /// Hosts InterRailProductMovingPage with the shared layout, fragment and guarded close steps.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class InterRailProductMovingView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            if (ViewModel is InterRailProductMovingViewModel viewModel)
            {
                ICommand closeCommand = viewModel.CloseCommand;
                if (closeCommand != null && closeCommand.CanExecute(null)) closeCommand.Execute(null);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.Hide();


            var interRailProductMovingPage = new InterRailProductMovingPage
            {
                ViewModel = ViewModel as InterRailProductMovingViewModel
            };
            // The fragment is built from the page only after the page already holds the view
            // model.
            var fragment = interRailProductMovingPage.CreateSupportFragment(this);
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.contentLayout, fragment).Commit();
        }


        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.fragment_container);
        }
    }

    /// <summary>
    /// Hosts MarkingOptionsPage, using the same guarded CloseCommand on back press as the other
    /// activities.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MarkingOptionsView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            if (ViewModel is MarkingOptionsViewModel viewModel)
            {
                ICommand closeCommand = viewModel.CloseCommand;
                if (closeCommand != null && closeCommand.CanExecute(null)) closeCommand.Execute(null);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Hide();

            var page = new MarkingOptionsPage
            {
                ViewModel = ViewModel as MarkingOptionsViewModel
            };
            var fragment = page.CreateSupportFragment(this);
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.contentLayout, fragment).Commit();
        }


        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.fragment_container);
        }
    }



    /// <summary>
    /// Hosts VisionAccessoriesPage in contentLayout following the shared sequence.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class VisionAccessoriesView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            if (ViewModel is VisionAccessoriesViewModel viewModel)
            {
                ICommand closeCommand = viewModel.CloseCommand;
                if (closeCommand != null && closeCommand.CanExecute(null)) closeCommand.Execute(null);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.Hide();

            var accessoryScreenPage = new VisionAccessoriesPage
            {
                ViewModel = ViewModel as VisionAccessoriesViewModel
            };
            var fragment = accessoryScreenPage.CreateSupportFragment(this);
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.contentLayout, fragment).Commit();
        }


        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.fragment_container);
        }
    }

    /// <summary>
    /// Hosts ProductsGuidePage; the back press runs the default handling and then the guarded close
    /// command.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ProductsGuideView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            if (ViewModel is ProductsGuideViewModel viewModel)
            {
                ICommand closeCommand = viewModel.CloseCommand;
                if (closeCommand != null && closeCommand.CanExecute(null)) closeCommand.Execute(null);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.Hide();

            var guidePage = new ProductsGuidePage
            {
                ViewModel = ViewModel as ProductsGuideViewModel
            };
            var fragment = guidePage.CreateSupportFragment(this);
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.contentLayout, fragment).Commit();
        }


        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.fragment_container);
        }
    }

    /// <summary>
    /// Hosts ApplianceComputationPage with the same steps as the other activities in this group.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ApplianceComputationView : BaseView
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            if (ViewModel is ApplianceComputationViewModel viewModel)
            {
                ICommand closeCommand = viewModel.CloseCommand;
                if (closeCommand != null && closeCommand.CanExecute(null)) closeCommand.Execute(null);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.Hide();

            var applianceComputationPage = new ApplianceComputationPage
            {
                ViewModel = ViewModel as ApplianceComputationViewModel
            };
            var fragment = applianceComputationPage.CreateSupportFragment(this);
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.contentLayout, fragment).Commit();
        }


        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.fragment_container);
        }
    }

    /// <summary>
    /// Main distribution board activity. Unlike the others, it keeps its page and releases bindings
    /// when it finishes.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class DistributionBoardMainView : BaseView
    {
        /// <summary>
        /// Kept beyond OnCreate only so OnDestroy can remove the page's bindings. OnDestroy uses a
        /// null-conditional in case this was never assigned.
        /// </summary>
        private DistributionBoardMainPage _page;

        /// <summary>
        /// Back handling matches MoveProductView: default behaviour first, then CloseCommand with
        /// no CanExecute check.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            (ViewModel as DistributionBoardMainViewModel)?.CloseCommand?.Execute(null);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.Hide();

            _page = new DistributionBoardMainPage
            {
                ViewModel = ViewModel as DistributionBoardMainViewModel
            };
            var fragment = _page.CreateSupportFragment(this);
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.contentLayout, fragment).Commit();
        }



        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();

            SetContentView(Resource.Layout.fragment_container);
        }

        /// <summary>
        /// Cleanup is limited to a real finish. When Android destroys the activity without
        /// IsFinishing set, the page and binding context are left untouched.
        /// </summary>
        protected override void OnDestroy()
        {
            if (IsFinishing)
            {
                // Page bindings are removed before the activity's binding context is cleared, and
                // both happen before base.OnDestroy tears the activity down.
                _page?.RemoveAllBindings();
                BindingContext?.ClearAllBindings();
            }

            base.OnDestroy();
        }
    }
}
