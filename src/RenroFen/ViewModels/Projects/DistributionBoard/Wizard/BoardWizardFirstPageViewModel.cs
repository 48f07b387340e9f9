/*
 * Builds the first page of a distribution board wizard as a flat list of section headers and
 * selectable rows, and mirrors the user's choices into the shared BoardWizardLogic object.
 * Initialize builds the rows from BoardWizardLogic's current values, so that property must be set
 * before Initialize runs. Taps reach OnSelectionChanged, which either runs a row's command to open
 * the caliber or cable picker, or updates the network type or voltage indicator flag and resyncs
 * the matching radio rows. SaveChangesAsync later copies the cable to the current board, resolves
 * a power source and main incoming device from network type and caliber, and adds that device to
 * the project.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Logic;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Projects.DistributionBoard.Wizard
{
    public class BoardWizardFirstPageViewModel : BaseViewModel
    {
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectService _projectService;
        private readonly ICableRepository _cableRepository;
        private readonly IProductRepository _productRepository;
        private readonly IPowerSourceRepository _powerSourceRepository;
        private readonly IMarketFeatureService _marketFeatureService;

        /// <summary>
        /// Kept so picker results and network type changes can rewrite these rows' value labels in
        /// place, without rebuilding the list.
        /// </summary>
        private GenericKeyValueCommandItemViewModel _caliberViewModel;
        private GenericKeyValueCommandItemViewModel _sectionViewModel;
        /// <summary>
        /// Paired radio rows; their IsSelected is always recomputed from BoardWizardLogic rather
        /// than toggled, so exactly one of each pair shows as selected.
        /// </summary>
        private NetworkTypeItemViewModel _networkTypeItem1PN;
        private NetworkTypeItemViewModel _networkTypeItem3PN;
        private VoltageIndicatorPresenceItemViewModel _voltageIndicatorPresent;
        private VoltageIndicatorPresenceItemViewModel _voltageIndicatorNotPresent;

        /// <summary>
        /// Insertion order in InitializePage is the display order of the page.
        /// </summary>
        private readonly MvxObservableCollection<MvxNotifyPropertyChanged> _items = new MvxObservableCollection<MvxNotifyPropertyChanged>();

        public BoardWizardFirstPageViewModel(ICurrentProjectService currentProjectService, IProjectService projectService, ICableRepository cableRepository, IProductRepository productRepository, IPowerSourceRepository powerSourceRepository, IMarketFeatureService marketFeatureService, IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService)
            : base(navigationService, userDialogs, analyticsService)
        {
            _currentProjectService = currentProjectService;
            _projectService = projectService;
            _cableRepository = cableRepository;
            _productRepository = productRepository;
            _powerSourceRepository = powerSourceRepository;
            _marketFeatureService = marketFeatureService;
        }

        public MvxObservableCollection<MvxNotifyPropertyChanged> Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Must be assigned before Initialize, because InitializePage reads Caliber, Cable and
        /// NetworkType from it and a null value would throw.
        /// </summary>
        public BoardWizardLogic BoardWizardLogic { get; set; }

        public override async Task Initialize()
        {
            await base.Initialize();

            InitializePage();
        }

        /// <summary>
        /// Order matters: a row implementing IGenericItemCommand runs its command and returns
        /// before the type checks below, and a row matching none of the three cases is ignored.
        /// </summary>
        public void OnSelectionChanged(MvxNotifyPropertyChanged selectedItem)
        {
            if (selectedItem is IGenericItemCommand genericItem)
            {
                genericItem.Command?.Execute();
                return;
            }

            if (selectedItem is NetworkTypeItemViewModel networkTypeItemViewModel)
            {
                // UpdateNetworkType resyncs both network rows and may replace the caliber with one
                // from a device of the new pole count.
                BoardWizardLogic.NetworkType = networkTypeItemViewModel.NetworkType;

                UpdateNetworkType();
                return;
            }

            if (selectedItem is VoltageIndicatorPresenceItemViewModel voltageIndicatorPresenceItemViewModel)
            {
                BoardWizardLogic.IsVoltageIndicatorPresent = voltageIndicatorPresenceItemViewModel.IsPresent;

                UpdateVoltageIndicatorPresence();
            }
        }

        /// <summary>
        /// Applies the wizard's choices to the current board: cable first, then power source, then
        /// the main incoming device on the first rail.
        /// </summary>
        public async Task SaveChangesAsync()
        {
            // Compared by Id, so the board keeps its existing cable object when the same cable is
            // still chosen.
            if (BoardWizardLogic.Cable.Id != _currentProjectService.CurrentBoard.Cable.Id)
            {
                _currentProjectService.CurrentBoard.Cable = BoardWizardLogic.Cable;
            }

            // Search main incoming device used for this configuration
            var mainDevice = await FindMainIncomingDevice();
            // PN3 maps to ThreeP_N_NoNeutral and every other network type to OneP_N; the cable
            // picker uses the same mapping.
            var powerNetworkType = BoardWizardLogic.NetworkType == NetworkType.PN3 ? PowerNetworkType.ThreeP_N_NoNeutral : PowerNetworkType.OneP_N;
            var powerSource = await _powerSourceRepository.GetDefaultPowerSourceAsync(powerNetworkType);

            // If either lookup fails, the save stops after logging pole count and caliber, but a
            // cable change made above stays applied.
            if (mainDevice == null || powerSource == null)
            {
                Services.Logger.AddLog("Installation configuration", "No corresponding product found => " + BoardWizardLogic.NetworkType.ToPoleNumber() + " poles / " + BoardWizardLogic.Caliber + "A", true);
                return;
            }

            _currentProjectService.CurrentBoard.PowerSource = powerSource;

            await _projectService.SelectAndAddMainIncomingDeviceToFirstRailAsync(_currentProjectService.CurrentProjectModel, mainDevice);
        }

        /// <summary>
        /// The earthing system and device type radios are single fixed, preselected rows; only
        /// network, caliber, cable and voltage indicator are real choices.
        /// </summary>
        private void InitializePage()
        {
            // Network
            _items.Add(new GenericSectionItemViewModel
            {
                Title = AppResources.BoardWizardNetwork
            });

            _items.Add(_networkTypeItem1PN = BuildNetworkTypeItem(NetworkType.PN1));
            _items.Add(_networkTypeItem3PN = BuildNetworkTypeItem(NetworkType.PN3));

            // Earthing system
            _items.Add(new GenericSectionItemViewModel
            {
                Title = AppResources.BoardWizardEarthingSystem
            });

            _items.Add(new GenericRadioItemViewModel
            {
                Label = AppResources.GlobalEarthingTNS,
                IsSelected = true
            });

            // Main protective device
            _items.Add(new GenericSectionItemViewModel
            {
                Title = AppResources.BoardWizardMainProtectiveDevice
            });

            _caliberViewModel = new GenericKeyValueCommandItemViewModel
            {
                KeyLabel = AppResources.PowerSourceScreenLabelCaliber,
                ValueLabel = $"{BoardWizardLogic.Caliber}A",
                Command = new MvxAsyncCommand(OnSelectCaliberCommandAsync),
                IsArrowVisible = true
            };

            _items.Add(_caliberViewModel);

            // The main incoming device type section appears only when the market feature flag
            // allows it.
            if (_marketFeatureService.IsMainIncomingDeviceTypeVisible)
            {
                _items.Add(new GenericSectionItemViewModel
                {
                    Title = AppResources.BoardWizardMainIncomingDeviceType
                });

                _items.Add(new GenericRadioItemViewModel
                {
                    Label = AppResources.BoardWizardMainIncomingDeviceSwitch,
                    IsSelected = true
                });
            }

            // Cabling
            _items.Add(new GenericSectionItemViewModel
            {
                Title = AppResources.BoardWizardConnections
            });

            _sectionViewModel = new GenericKeyValueCommandItemViewModel
            {
                KeyLabel = AppResources.BoardWizardConnections,
                ValueLabel = $"{BoardWizardLogic.Cable.CrossSectionLine} mm²",
                Command = new MvxAsyncCommand(OnSelectSectionCommandAsync),
                IsArrowVisible = true
            };

            _items.Add(_sectionViewModel);

            // Voltage indicator
            _items.Add(new GenericSectionItemViewModel
            {
                Title = AppResources.BoardWizardVoltageIndicator
            });
            _items.Add(_voltageIndicatorPresent = new VoltageIndicatorPresenceItemViewModel
            {
                Label = AppResources.GlobalYes,
                IsPresent = true
            });
            _items.Add(_voltageIndicatorNotPresent = new VoltageIndicatorPresenceItemViewModel
            {
                Label = AppResources.GlobalNo,
                IsPresent = false
            });

            // Sets the initial radio selections; the network type update can also change the
            // initial caliber to match an available device.
            UpdateNetworkType();
            UpdateVoltageIndicatorPresence();
        }

        /// <summary>
        /// The initial IsSelected is redundant with UpdateNetworkType, which recomputes it at the
        /// end of InitializePage.
        /// </summary>
        private NetworkTypeItemViewModel BuildNetworkTypeItem(NetworkType networkType)
        {
            return new NetworkTypeItemViewModel
            {
                Label = networkType.ToText(),
                NetworkType = networkType,
                IsSelected = networkType == BoardWizardLogic.NetworkType
            };
        }

        private async Task OnSelectSectionCommandAsync()
        {
            // Update current section if it has changed
            var previouslySelectedValue = BoardWizardLogic.Cable.Id;
            // A null result means the picker was dismissed. Choosing the wizard's current cable
            // again leaves it untouched.
            var selectedValue = await BoardTools.SelectBoardSectionsAsync(NavigationService, _currentProjectService, _cableRepository, BoardWizardLogic.NetworkType == NetworkType.PN3 ? PowerNetworkType.ThreeP_N_NoNeutral : PowerNetworkType.OneP_N);

            if (selectedValue != null && selectedValue.Value != previouslySelectedValue)
            {
                // The cable is reloaded from the repository by Id, and the label shows its line
                // cross section, for example "16 mm²".
                BoardWizardLogic.Cable = await _cableRepository.FindByIdAsync(selectedValue.Value);
                _sectionViewModel.ValueLabel = $"{BoardWizardLogic.Cable.CrossSectionLine} mm²";
            }
        }

        /// <summary>
        /// The caliber picker is filtered by the pole number of the current network type.
        /// </summary>
        private async Task OnSelectCaliberCommandAsync()
        {
            // Update current caliber if it has changed
            var previouslySelectedValue = BoardWizardLogic.Caliber;
            var selectedValue = await BoardTools.SelectBoardMainIncomingDeviceCalibersAsync(NavigationService, _currentProjectService, _productRepository, BoardWizardLogic.NetworkType.ToPoleNumber());

            // Only a non-null value that differs from the current caliber is applied; otherwise
            // caliber and label stay unchanged.
            if (selectedValue != null && selectedValue.Value != previouslySelectedValue)
            {
                BoardWizardLogic.Caliber = selectedValue.Value;
                _caliberViewModel.ValueLabel = $"{BoardWizardLogic.Caliber}A";
            }
        }

        /// <summary>
        /// Being async void, callers do not wait: the radio rows update at once, while the caliber
        /// and its label change only after the device lookup finishes.
        /// </summary>
        private async void UpdateNetworkType()
        {
            _networkTypeItem1PN.IsSelected = _networkTypeItem1PN.NetworkType == BoardWizardLogic.NetworkType;
            _networkTypeItem3PN.IsSelected = _networkTypeItem3PN.NetworkType == BoardWizardLogic.NetworkType;

            // Search main incoming device used for this configuration
            var mainIncomingDevice = await FindMainIncomingDevice();

            if (mainIncomingDevice != null)
            {
                // The device's caliber replaces the wizard's: an exact match keeps it, otherwise
                // the highest available caliber for the pole count is taken. For calibers 25, 40
                // and 63 with 32 chosen, the caliber becomes 63.
                BoardWizardLogic.Caliber = (int)mainIncomingDevice.Caliber.Value;
                _caliberViewModel.ValueLabel = $"{BoardWizardLogic.Caliber}A";
            }
        }

        private void UpdateVoltageIndicatorPresence()
        {
            // Both rows are compared against the same flag, so exactly one is selected.
            _voltageIndicatorPresent.IsSelected = _voltageIndicatorPresent.IsPresent == BoardWizardLogic.IsVoltageIndicatorPresent;
            _voltageIndicatorNotPresent.IsSelected = _voltageIndicatorNotPresent.IsPresent == BoardWizardLogic.IsVoltageIndicatorPresent;
        }

        /// <summary>
        /// Filters incoming devices by 4 poles for PN3 or 2 otherwise, sorts them by ascending
        /// caliber, returns the exact caliber match if any, else the last (highest caliber) device,
        /// and null only when no device has the required pole count.
        /// </summary>
        private async Task<IProduct> FindMainIncomingDevice()
        {
            // Load all incoming devices
            var products = await _productRepository.GetAllIncomingDevicesAsync();

            var numberOfPoles = BoardWizardLogic.NetworkType == NetworkType.PN3 ? 4 : 2;

            // The ascending sort makes LastOrDefault below the highest caliber.
            var productList = products.Where(device => device.NumberPole == numberOfPoles).OrderBy(device => device.Caliber).ToList();

            // Choose first product with the same caliber value (if found, otherwise by default take the first with the highest caliber value)
            var mainDevice = productList.FirstOrDefault(device => device.Caliber == BoardWizardLogic.Caliber);

            if (mainDevice == null)
            {
                mainDevice = productList.LastOrDefault();
            }

            return mainDevice;
        }
    }
}
