/*
 * Routes MvvmCross navigation on Android between per-screen activities and the tabs of the main
 * activity, choosing transition animations along the way. Show remembers the main activity and
 * places view models marked with a tab attribute into its tabs. For all other view models it
 * starts activities, and it finishes the previous activity when navigation replaces it.
 * ChangePresentation stores each incoming hint in a field that Close and the transition logic read
 * later, so one hint shapes later closes until it is cleared. Close either closes inside a tab or
 * closes the activity, and asks the main activity to refresh its tab views when certain view
 * models close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using AndroidX.AppCompat.App;
using MvvmCross;
using MvvmCross.Exceptions;
using MvvmCross.Forms.Presenters;
using MvvmCross.Forms.Presenters.Attributes;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;
using RenroFen.Attributes;
using RenroFen.Droid.Views;
using RenroFen.Extensions;
using RenroFen.Forms.Pages.Catalog;
using RenroFen.Forms.Pages.Home;
using RenroFen.Forms.Pages.Showroom;
using RenroFen.Hints;
using RenroFen.Services;
using RenroFen.Utils;
using RenroFen.ViewModels;
using RenroFen.ViewModels.Account;
using RenroFen.ViewModels.Catalog;
using RenroFen.ViewModels.Help;
using RenroFen.ViewModels.Options;
using RenroFen.ViewModels.Projects;
using RenroFen.ViewModels.Projects.DistributionBoard;
using RenroFen.ViewModels.Projects.DistributionBoard.Labeling;
using RenroFen.ViewModels.Projects.ShoppingList;
using RenroFen.ViewModels.Projects.WiringAccessories;
using RenroFen.ViewModels.Projects.WiringAccessories.Wizard;
using RenroFen.ViewModels.Showroom;
using Xamarin.Forms;

namespace RenroFen.Droid.Presenters
{
    public class CustomViewPresenter : MvxAndroidViewPresenter
    {
        private const string ConstantPage = "Page";
        private const string ConstantViewModel = "ViewModel";
        /// <summary>
        /// View model types whose closing makes the main activity raise its tab-appearing
        /// notification; matched by exact type, so subclasses are not included.
        /// </summary>
        private readonly IList<Type> _raiseTabViewAppearingViewModels;

        /// <summary>
        /// Assigned only in Show when the current activity is a MainView and never reset, so it
        /// keeps the last main activity seen even while another activity is on top.
        /// </summary>
        private MainView _mainView;
        /// <summary>
        /// ChangePresentation clears this after a CloseViewModels hint, and Close clears it after
        /// acting on a PopToViewModel hint; any other hint stays until the next call replaces it.
        /// </summary>
        private MvxPresentationHint _mvxPresentationHint;

        public CustomViewPresenter(IEnumerable<System.Reflection.Assembly> androidViewAssemblies) : base(
            androidViewAssemblies)
        {
            _raiseTabViewAppearingViewModels = new List<Type>
            {
                typeof(TabletMyAccountViewModel),
                typeof(MyAccountViewModel),
                typeof(WizardViewModel),
                typeof(InventoryComfortLevelViewModel),
                typeof(AddAlbumPictureViewModel),
                typeof(CreateNewAlbumViewModel),
                typeof(InventoryRoomsOverviewViewModel),
                typeof(BoardsSummaryViewModel),
                typeof(DistributionBoardMainViewModel),
                typeof(WebViewViewModel),
                typeof(AddPictureViewModel),
                typeof(PictureDetailsViewModel),
                typeof(CopyAlbumPicturesViewModel),
                typeof(HelpFlowConfigurationInitializationViewModel),
                typeof(SearchProjectViewModel),
                typeof(ContributorsListViewModel),
                typeof(ProjectConflictListViewModel),
                typeof(EnclosureViewModel),
                typeof(DownloadsViewModel),
                typeof(CatalogUpdateDownloadViewModel),
                typeof(PdfViewerViewModel),
                typeof(ProjectInfoViewModel),
                typeof(ProjectContributorsViewModel),
                typeof(ProjectPicturesViewModel),
                typeof(ProjectShoppingListViewModel),
                typeof(ShoppingListProductsViewModel),
                typeof(GermanBoardSelectionViewModel),
                typeof(BoardCreationModeViewModel),
                typeof(ProjectSettingsViewModel),
                typeof(ZoomImageViewModel)
            };
        }

        public override async Task<bool> ChangePresentation(MvxPresentationHint hint)
        {
            // Stored before any branching so that Close and the transition choice can see the
            // hint, both while this method awaits and afterwards.
            _mvxPresentationHint = hint;

            if (hint is MvxClosePresentationHint)
            {
                // Close hints skip every custom case and go straight to the base presenter.
                return await base.ChangePresentation(hint);
            }

            switch (hint)
            {
                case MultipleBackStepsPresentationHint multipleBackStepsPresentationHint:
                    // ClearTop with SingleTop brings an existing activity of the back-limit type
                    // to the front and finishes the activities above it, so several screens are
                    // popped in one step.
                    var intent = new Intent(CurrentActivity, multipleBackStepsPresentationHint.AndroidBackLimitViewType);
                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    CurrentActivity.StartActivity(intent);
                    CurrentActivity.OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
                    break;
                case CloseViewModelsPresentationHint closeViewModelsPresentationHint:
                    // Closes one view model at a time through the base implementation, which
                    // bypasses this class's Close override; the 100 ms pause spaces the closes
                    // apart.
                    foreach (var viewModel in closeViewModelsPresentationHint.ViewModelsList)
                    {
                        await base.Close(viewModel);
                        await Task.Delay(100);
                    }
                    // Cleared only after the whole loop, so any call to this class's Close during
                    // the awaits still sees the hint and suppresses the close animation.
                    _mvxPresentationHint = null;
                    break;
                case PopToViewModelPresentationHint popToViewModelPresentationHint:
                {
                    // Only a product list with a nonzero Id gets a product added first. The if
                    // covers just that call, so the close below runs for every pop hint.
                    if (popToViewModelPresentationHint.ViewModel is ProjectProductListViewModel projectProductListViewModel && popToViewModelPresentationHint.Id != 0)
                        await projectProductListViewModel.AddValvovanProductAsync(
                            popToViewModelPresentationHint.Id,
                            popToViewModelPresentationHint.Quantity,
                            popToViewModelPresentationHint.TabType);

                        await base.Close(popToViewModelPresentationHint.ViewModel);
                        break;
                }
            }

            // Reached by every non-close hint after its custom handling, so the base presenter
            // also processes it.
            return await base.ChangePresentation(hint);
        }

        public override Task<bool> Close(IMvxViewModel viewModel)
        {
            // A null view model counts as a successful close.
            if (viewModel == null) return Task.FromResult(true);
            var tabTypeAttribute = viewModel.GetType().GetCustomAttribute<TabTypeAttribute>();

            // If a tab-attributed view model is closed while another activity is current, it falls
            // through to the normal activity close below.
            if (tabTypeAttribute != null)
            {
                // closing of a viewmodel which is located in a tab
                if (CurrentActivity is MainView mainView)
                {
                    mainView.CloseInTab();
                    return Task.FromResult(true);
                }
            }

            // Returns the user to the Projects tab and pops its top page. No return follows, so
            // the checks and the base close below still run.
            if (_mainView != null && viewModel.GetType() == typeof(CreateNewProjectViewModel))
            {
                _mainView.SwitchTab(TabType.Projects);
                _mainView.CloseInTab();
                _mainView.RaiseTabViewAppearing();
            }

            if (_mainView != null)
            {
                if (viewModel.GetType() == typeof(ProjectDocumentsViewModel) ||
                    viewModel.GetType() == typeof(CatalogProjectsListViewModel) ||
                    viewModel.GetType() == typeof(ProjectProductListViewModel) ||
                    viewModel.GetType() == typeof(CreateNewProjectLoginViewModel))
                {
                    _mainView.RaiseTabViewAppearing();
                }
            }

            if (_mainView != null && _raiseTabViewAppearingViewModels.Contains(viewModel.GetType()))
            {
                _mainView.RaiseTabViewAppearing();
            }

            // The stored hint decides how this close ends; any other hint falls through to the
            // default close.
            switch (_mvxPresentationHint)
            {
                case CloseViewModelsPresentationHint _:
                    // Disables the animation for batched closes; the break continues to the base
                    // close below.
                    CurrentActivity?.OverridePendingTransition(0, 0);
                    break;

                case PopToViewModelPresentationHint popToViewModelPresentationHint:
                {
                    CurrentActivity?.OverridePendingTransition(0, 0);
                    // Cleared at once, so only this close consumes the pop hint.
                    _mvxPresentationHint = null;

                    // Instead of being closed, the product list is shown again.
                    // CreateIntentForRequest adds ClearTop for this type, so an instance already
                    // in the task comes forward and the activities above it are finished. For Id
                    // 42 the parameters are CurrentTab, set to the current tab's text, and
                    // AddedProductId "42".
                    if (viewModel is ProjectProductListViewModel productListViewModel)
                    {
                        var parameters = new Dictionary<string, string>
                        {
                            {nameof(ProjectProductListViewModel.CurrentTab), productListViewModel.CurrentTab.ToString() },
                            {"AddedProductId", popToViewModelPresentationHint.Id.ToString() },
                        };

                        var productListRequest = new MvxViewModelRequest
                        {
                            ViewModelType = viewModel.GetType(),
                            ParameterValues = parameters
                        };

                        // Not awaited, so Close returns true before the new show completes.
                        Show(productListRequest).ConfigureAwait(false);

                        return Task.FromResult(true);
                    }

                    break;
                }
            }

            // The result is not awaited; the transition below is applied right after the close is
            // requested.
            base.Close(viewModel);

            // Modal view models get no override here; all others slide out to the right.
            if (!ViewPresentersUtils.ModalNavigationViewModels.Contains(viewModel.GetType()))
            {
                CurrentActivity?.OverridePendingTransition(Resource.Animation.slide_in_left,
                    Resource.Animation.slide_out_right);
            }

            return Task.FromResult(true);
        }

        public override async Task<bool> Show(MvxViewModelRequest request)
        {
            // Remembers the main activity whenever it is current, so later tab navigation can
            // reach it from any activity.
            if (CurrentActivity is MainView mainView)
            {
                _mainView = mainView;
            }

            // A non-null result marks this as replacement navigation. That activity is finished at
            // the end, after the new view is shown.
            var currentActivity = request.CheckForReplacementNavigation(() => CurrentActivity);

            if (currentActivity != null)
            {
                // Marks the current screen's view model as closing before the new view is shown.
                if ((CurrentActivity as BaseView)?.ViewModel is ICloseViewModel vm)
                    vm.IsClosing = true;
            }

            // Tab view models need the main activity; without it they take the activity path
            // below.
            if (request.ViewModelType.GetCustomAttribute<TabTypeAttribute>() != null && _mainView != null)
            {
                // adding a view and/or viewmodel to a tab

                var pageToAdd = CreatePageForViewModel(request);
                // The instance is passed on only when the request carries one. Otherwise ShowInTab
                // gets null, while the page's BindingContext holds the view model loaded in
                // CreatePageForViewModel.
                IMvxViewModel viewModel = null;

                if (request is MvxViewModelInstanceRequest viewModelInstanceRequest &&
                    viewModelInstanceRequest.ViewModelInstance != null)
                {
                    viewModel = viewModelInstanceRequest.ViewModelInstance;
                }

                if (request.ViewModelType == typeof(ProjectHomeViewModel))
                {
                    _mainView.SwitchTab(TabType.Projects);
                    ((ProjectHomeViewModel)viewModel).ContainingViewType = typeof(MainView);
                }

                // Skips adding a second home page when the Projects tab already shows
                // ProjectHomeViewModel; the tab switch above still happens.
                if (request.ViewModelType != typeof(ProjectHomeViewModel) ||
                    _mainView.GetViewModel(TabType.Projects)?.GetType() != typeof(ProjectHomeViewModel))
                {
                    _mainView.ShowInTab(pageToAdd, viewModel);
                }
            }
            else
            {
                // Any non-tab navigation first tells the main activity that its tab views are
                // disappearing, even for the tab-root requests handled next.
                _mainView?.RaiseTabViewDisappearing();

                // Tab-root view models only switch tabs and return early, so no activity starts
                // and a replacement activity is not finished.
                if (request.ViewModelType == typeof(CatalogTabViewModel))
                {
                    _mainView?.SwitchTab(TabType.Catalog);
                    return true;
                }

                if (request.ViewModelType == typeof(ShowroomTabViewModel))
                {
                    _mainView?.SwitchTab(TabType.Showroom);

                    // The tab's view model is fetched again after each close, so a rename page and
                    // then an album page can both be closed in one request.
                    if (_mainView?.GetViewModel(TabType.Showroom) is RenameAlbumViewModel)
                        _mainView?.CloseInTab();

                    if (_mainView?.GetViewModel(TabType.Showroom) is AlbumViewModel)
                        _mainView?.CloseInTab();

                    if (_mainView?.GetViewModel(TabType.Showroom) is ShowroomTabViewModel showroomTabViewModel)
                        showroomTabViewModel.ClearTopTabSelection();

                    return true;
                }

                if (request.ViewModelType == typeof(ProjectsTabViewModel))
                {
                    _mainView?.SwitchTab(TabType.Projects);
                    return true;
                }

                if (request.ViewModelType == typeof(HelpTabViewModel))
                {
                    // Unlike the other tab roots, Help reports failure when no main activity is
                    // known.
                    if (_mainView == null)
                    {
                        return false;
                    }
                    else
                    {
                        _mainView?.SwitchTab(TabType.Help);
                        return true;
                    }
                }

                try
                {
                    // Navigation errors are logged and swallowed, and the method then continues
                    // with whatever activity is current.
                    await base.Show(request);
                }
                catch (Exception ex)
                {
                    Logger.AddError(ex, "Android navigation error");
                }

                var activity = CurrentActivity;

                if (activity == null) return false;

                // Applied to whichever activity is current after base.Show.
                OverridePendingTransition(request, activity);
            }

            if (currentActivity != null)
            {
                // release all ressources from a replacing viewmodel
                if ((request as MvxViewModelInstanceRequest)?.ViewModelInstance is IReplacingViewModel replacingViewModel)
                    replacingViewModel.ReleasePreviousViewModel();

                // Finishing after the new view is started removes the replaced screen from the
                // back stack.
                currentActivity.Finish();
            }

            return true;
        }

        protected override Intent CreateIntentForRequest(MvxViewModelRequest request)
        {
            var intent = base.CreateIntentForRequest(request);

            // ClearTask with NewTask starts initialization in a fresh task, discarding every
            // activity in the current one.
            if (request.ViewModelType == typeof(InitializationViewModel))
            {
                intent.AddFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask | ActivityFlags.ClearTop);
            }
            else if (request.ViewModelType == typeof(ProjectProductListViewModel))
            {
                // ClearTop reuses an existing product list activity in the task and finishes those
                // above it; the pop handling in Close relies on this.
                intent.AddFlags(ActivityFlags.ClearTop);
            }

            return intent;
        }

        private void OverridePendingTransition(MvxViewModelRequest request, Activity currentActivity)
        {
            // Checks run in order and the first match wins; these types slide in from the left.
            if (request.ViewModelType == typeof(ListPickerViewModel) ||
                request.ViewModelType == typeof(EnclosureAndComplementsViewModel) ||
                request.ViewModelType == typeof(CommunicationBoxViewModel) ||
                request.ViewModelType == typeof(HouseholdTrunkingViewModel) ||
                request.ViewModelType == typeof(RoomsViewModel) ||
                request.ViewModelType == typeof(WizardViewModel) ||
                request.ViewModelType == typeof(PowerSourceViewModel))
            {
                currentActivity.OverridePendingTransition(Resource.Animation.slide_in_left,
                    Resource.Animation.slide_out_top);
                return;
            }

            if (request.ViewModelType == typeof(MarkingOptionsViewModel) ||
                request.ViewModelType == typeof(InterRailProductMovingViewModel))
            {
                currentActivity.OverridePendingTransition(Resource.Animation.fade_in,
                    Resource.Animation.fade_out);
                return;
            }

            // With no view model type, none of the remaining animations is applied.
            if (request.ViewModelType != null)
            {
                if (ViewPresentersUtils.ModalNavigationViewModels.Contains(request.ViewModelType))
                {
                    if (request.ViewModelType == typeof(AddAlbumPictureViewModel) && _mvxPresentationHint is CreateNewAlbumPresentationHint)
                    {
                        // when picture is already added and user is on add picture screen -> new ViewModel of same type is created to create a new album
                        // the transition must enter from left instead from right
                        currentActivity.OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
                        return;
                    }

                    currentActivity.OverridePendingTransition(Resource.Animation.fade_in,
                        Resource.Animation.fade_out);
                    return;
                }

                // Flagged requests reverse the default, sliding in from the left rather than the
                // right.
                if (IsInversionOfTransition(request))
                {
                    currentActivity.OverridePendingTransition(Resource.Animation.slide_in_left,
                        Resource.Animation.slide_out_top);
                    return;
                }

                currentActivity.OverridePendingTransition(Resource.Animation.slide_in_right,
                    Resource.Animation.slide_out_top);
            }
        }

        private bool IsInversionOfTransition(MvxViewModelRequest request)
        {
            // True only for the exact string "True" (bool.TrueString, ordinal comparison). The
            // value "true" or a missing key gives false, as does a null request or a null
            // dictionary.
            return (request?.PresentationValues?.ContainsKey("IsTransitionCustomizationNeeded") ?? false) &&
                   request.PresentationValues["IsTransitionCustomizationNeeded"] == bool.TrueString;
        }

        private ContentPage CreatePageForViewModel(MvxViewModelRequest request)
        {
            // creation of page acc. to constant pattern <viewmodel-name> * ViewModel replaced by Page
            string viewModelName = request.ViewModelType.Name;
            // For example, "AlbumViewModel" becomes "AlbumPage"; Replace changes every occurrence
            // of "ViewModel" in the name.
            string pageName = viewModelName.Replace(ConstantViewModel, ConstantPage);
            // Matches by simple name only, among the creatable types of the assembly that contains
            // HomeTabPage; if two namespaces share a name, the first match wins.
            Type pageType = typeof(HomeTabPage).Assembly.CreatableTypes().FirstOrDefault(t => t.Name == pageName);

            if (pageType == null)
            {
                // No page is created when no type matches, and Show then passes null to ShowInTab.
                return null;
            }

            var page = Activator.CreateInstance(pageType) as ContentPage;

            if (request is MvxViewModelInstanceRequest {ViewModelInstance: { }} instanceRequest)
            {
                // set BindingContext if ViewModel is provided
                page.BindingContext = instanceRequest.ViewModelInstance;
            }
            else
            {
                // set BindingContext if ViewModel is not provided
                var loader = Mvx.IoCProvider.Resolve<IMvxViewModelLoader>();
                // A fresh view model is loaded with no parameters and no saved state.
                var viewModel = loader.LoadViewModel(request, null, null);
                page.BindingContext = viewModel;
            }

            return page;
        }
    }
}
