/*
 * Hosts the main tabs. On the first appearance it picks the tab list by market and selects Home.
 * Each time the view has appeared it may show a version-changes popup, then marks the deeplink
 * service initialised and calls HandleDeeplinkAsync. Tab selections go through
 * TrackSelectTabCommandAsync, which sends one analytics event per tab and, for Catalog and
 * Showroom, also sets batch-service visit attributes. IsReadyPlusMarket is read once in the
 * constructor, while GetTabTypesByMarkets asks the market service again.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Message.Portable.Resources;
using RenroFen.Attributes;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Controls.Popups;

namespace RenroFen.ViewModels
{
    public class MainViewModel : BaseViewModelResult<EmptyResult>
    {
        /// <summary>
        /// Analytics event names used by DoTrackSelectTabCommandAsync; Help maps to Support, and
        /// any tab not listed maps to NoTab.
        /// </summary>
        private const string ConstantHome = "Home";
        private const string ConstantCatalog = "Catalog";
        private const string ConstantProject = "Project";
        private const string ConstantShowRoom = "Showroom";
        private const string ConstantSupport = "Support";
        private const string ConstantNoTab = "NoTab";
        
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IOptionService _optionService;
        private readonly IPopupDialogService _popupService;
        private readonly ISystemProperties _systemProperties;
        private readonly IBatchService _batchService;
        private readonly IDeeplinkService _deeplinkService;
        private readonly IEloquaService _eloquaService;
        private IMvxAsyncCommand<TabType> _trackSelectTabCommandAsync;

        private ObservableCollection<TabType> _tabTypes;
        private TabType _initialSelectedTabType;
        
        /// <summary>
        /// Limits the version popup to one check per view model instance, even if ViewAppeared runs
        /// again.
        /// </summary>
        private bool _isVersionPopupShownOnce;
        
        public MainViewModel(IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService, IMarketFeatureService marketFeatureService, IOptionService optionService, IPopupDialogService popupService, ISystemProperties systemProperties, IBatchService batchService, IDeeplinkService deeplinkService, IEloquaService eloquaService)
            : base(navigationService, userDialogs, analyticsService)
        {
            _marketFeatureService = marketFeatureService;
            _optionService = optionService;
            _popupService = popupService;
            _systemProperties = systemProperties;
            _batchService = batchService;
            _deeplinkService = deeplinkService;
            _eloquaService = eloquaService;

            IsReadyPlusMarket = _marketFeatureService.IsReadyPlusMarket;
        }

        public bool IsReadyPlusMarket { get; }
        /// <summary>
        /// Created on first read and reused afterwards.
        /// </summary>
        public IMvxAsyncCommand<TabType> TrackSelectTabCommandAsync => _trackSelectTabCommandAsync ?? (_trackSelectTabCommandAsync = new MvxAsyncCommand<TabType>(DoTrackSelectTabCommandAsync));

        public ObservableCollection<TabType> TabTypes
        {
            get => _tabTypes;
            set => SetProperty(ref _tabTypes, value);
        }

        public TabType InitialSelectedTabType
        {
            get => _initialSelectedTabType;
            set => SetProperty(ref _initialSelectedTabType, value);
        }

        public override async void ViewAppearing()
        {
            base.ViewAppearing();

            // Unknown marks the tabs as not yet set, so the tab list and the Home selection are
            // assigned only on the first appearance; later appearances leave both untouched.
            if (InitialSelectedTabType == TabType.Unknown)
            {
                TabTypes = GetTabTypesByMarkets();
                InitialSelectedTabType = TabType.Home;
            }
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            DisplayVersionChangesPopUpIfNeeded();
            // The flag is set before HandleDeeplinkAsync is called without being awaited, so the
            // deeplink handling starts with the app already marked initialised.
            _deeplinkService.IsAppInitialized = true;
            _deeplinkService.HandleDeeplinkAsync();
        }

        private async Task DoTrackSelectTabCommandAsync(TabType tabType)
        {
            switch (tabType)
            {
                case TabType.Home:
                    AnalyticsService.TrackSelectTabEvent(ConstantHome);
                    break;
                case TabType.Catalog:
                    AnalyticsService.TrackSelectTabEvent(ConstantCatalog);
                    // Catalog and Showroom also record a last-visit attribute through the batch
                    // service; the other tabs only send analytics.
                    _batchService.SetCatalogueLastVisitAttribute();
                    break;
                case TabType.Projects:
                    AnalyticsService.TrackSelectTabEvent(ConstantProject);
                    break;
                case TabType.Showroom:
                    AnalyticsService.TrackSelectTabEvent(ConstantShowRoom);
                    _batchService.SetShowrromLastVisitAttribute();
                    break;
                case TabType.Help:
                    AnalyticsService.TrackSelectTabEvent(ConstantSupport);
                    break;
                default:
                    AnalyticsService.TrackSelectTabEvent(ConstantNoTab);
                    break;
            }
        }

        private ObservableCollection<TabType> GetTabTypesByMarkets()
        {
            // Ready-plus markets get five tabs including Catalog; other markets get the same list
            // without Catalog.
            if (_marketFeatureService.IsReadyPlusMarket)
            {
                return new ObservableCollection<TabType>
                {
                    TabType.Home,
                    TabType.Catalog,
                    TabType.Projects,
                    TabType.Showroom,
                    TabType.Help
                };
            }
            else
            {
                return new ObservableCollection<TabType>
                {
                    TabType.Home,
                    TabType.Projects,
                    TabType.Showroom,
                    TabType.Help
                };
            }
        }

        private void DisplayVersionChangesPopUpIfNeeded()
        {
            if(_isVersionPopupShownOnce)
            {
                return;
            }

            // The flag is set before the other checks, so a blank changes text or a matching
            // version still uses up the one check.
            _isVersionPopupShownOnce = true;

            if (!string.IsNullOrWhiteSpace(AppResources.VersionChangesPopupLatestChangesContent))
            {
                // Shows the popup when no version is stored or the stored one differs from the
                // running ApplicationVersion; string.Equals compares ordinally and
                // case-sensitively.
                if (string.IsNullOrEmpty(_optionService.LastVersionBlockedPopUp) ||
                    !_optionService.LastVersionBlockedPopUp.Equals(_systemProperties.ApplicationVersion))
                {
                    // The popup view model is built through the IoC container so its dependencies
                    // are injected, then shown as a popup with a checkbox.
                    var popup = Mvx.IoCProvider.IoCConstruct<NewVersionChangesViewModel>();
                    _popupService.ShowCheckBox(popup);
                }
            }
        }
    }
}
