/*
 * Runs the power-source screen of a distribution board. It shows labels for the supply type,
 * network type, power, cable cross-section and main incoming device, and lets the user change each
 * one through a list picker. Each change command builds picker entries from a catalog repository
 * and compares the chosen value with the board's current one. It then writes the matching catalog
 * entry into the shared _currentBoard, refreshes the related description and saves
 * _projectStateService.Project. Network type and power changes run in picker callbacks. Those
 * callbacks also pick a matching main incoming device, place it on a rail or ask for a bigger
 * enclosure, and restore the earlier values when that fails. Market flags from
 * IMarketFeatureService decide which rows show and how the device is chosen.
 */
using Acr.UserDialogs;
using Com.Braroren.VersioningLibrary.Model;
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using JetBrains.Annotations;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Projects.DistributionBoard.Wizard;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Message.Portable.Resources;

namespace RenroFen.ViewModels.Projects.DistributionBoard
{
    /// <summary>
    /// The screen returns EmptyResult because every edit is written directly into the board model
    /// taken from ICurrentProjectService and then saved through IProjectService.
    /// </summary>
    public class PowerSourceViewModel : BaseNavigationViewModelResult<EmptyResult>
    {
        private readonly ICableRepository _cableRepository;
        private readonly IPowerSourceRepository _powerSourceRepository;
        private readonly IProductRepository _productRepository;
        private readonly IMainIncomingDeviceOptionRepository _mainIncomingDeviceOptionRepository;
        private readonly IProjectStateService _projectStateService;
        private readonly IEnclosureService _enclosureService;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IProductReplacementService _productReplacementService;
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectBoardNodeService _projectBoardNodeService;
        private readonly IProjectService _projectService;
        private readonly IDistributionTreeService _distributionTreeService;
        /// <summary>
        /// Taken once in the constructor. The rail replacement, enclosure and tree calls pass this
        /// project, and the code reads VisionCabinetProduct and RootTreeNodeModel from it.
        /// </summary>
        private readonly ProjectModel _currentProject;
        /// <summary>
        /// Taken once in the constructor. Every command mutates this instance in place before
        /// saving _projectStateService.Project.
        /// </summary>
        private readonly DistributionBoardModel _currentBoard;
        /// <summary>
        /// Set only on the Netherlands market. When it is non-null, the network type and device
        /// type labels come from it rather than from the board, and both of those fields are
        /// locked.
        /// </summary>
        private readonly IVisionCabinetProduct _visionCabinetProduct;


        /// <summary>
        /// Assigned in SetupCommands; the setters raise change notification so bindings pick up the
        /// new instances.
        /// </summary>
        private ICommand _changePowerSupplyCommand;
        private ICommand _changePowerSystemCommand;
        private ICommand _changePowerCommand;
        private ICommand _changeConnectionsCommand;
        private ICommand _changeMainIncomingDeviceTypeCommand;
        private ICommand _changeIncomingDeviceCaliberCommand;
        private ICommand _changeIncomingDeviceThresholdCommand;

        /// <summary>
        /// Bound display texts, each filled by the matching Get...Label helper in UpdateValues or
        /// after a successful change.
        /// </summary>
        private string _powerSupplyDescription;
        private string _powerSystemDescription;
        private string _powerDescription;
        private string _connectionsDescription;
        private string _typeDescription;
        private string _caliberDescription;
        private string _idnThresholdDescription;

        /// <summary>
        /// Starts true only when the board already has a main incoming device that is a breaker.
        /// After that, only a type change on the French market moves it.
        /// </summary>
        private bool _isIdnThresholdVisible;
        /// <summary>
        /// False on the Netherlands and Swiss markets, where the caliber row is hidden and
        /// ChangeIncomingDeviceCaliberAsync returns at once.
        /// </summary>
        private bool _isCaliberVisible;

        /// <summary>
        /// Rail that a new main incoming switch is appended to. ConfirmNewRailAdditionAsync
        /// replaces it with a newly added rail, and it is also pushed back to
        /// ICurrentProjectService.
        /// </summary>
        private DistributionRailModel _currentRail;

        /// <summary>
        /// A getter-only auto-property can still be assigned in the constructor. On the Netherlands
        /// market it copies IsPowerSystemEditable, which is false when a _visionCabinetProduct
        /// exists.
        /// </summary>
        [UsedImplicitly]
        public bool IsMainIncomingDeviceTypeEditable { get; } = true;

        #region Constructors

        /// <summary>
        /// Reads board, project and rail from ICurrentProjectService at construction, so a view
        /// model built before those are set would hold nulls. It also derives the visibility and
        /// editability flags from market and board state.
        /// </summary>
        public PowerSourceViewModel(
            IMvxLogProvider logProvider,
            ICurrentProjectService currentProjectService,
            IProjectBoardNodeService projectBoardNodeService,
            IProjectService projectService,
            IMarketFeatureService marketFeatureService,
            IProductReplacementService productReplacementService,
            IMvxNavigationService navigationService,
            IProductRepository productRepository,
            IPowerSourceRepository powerSourceRepository,
            ICableRepository cableRepository,
            IUserDialogs userDialogs,
            IEnclosureService enclosureService,
            IMainIncomingDeviceOptionRepository mainIncomingDeviceOptionRepository,
            IAnalyticsService analyticsService,
            IProjectStateService projectStateService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _currentProjectService = currentProjectService;
            _projectBoardNodeService = projectBoardNodeService;
            _projectService = projectService;
            _marketFeatureService = marketFeatureService;
            _productReplacementService = productReplacementService;
            _mainIncomingDeviceOptionRepository = mainIncomingDeviceOptionRepository;
            _projectStateService = projectStateService;

            _currentBoard = _currentProjectService.CurrentBoard;
            _currentProject = _currentProjectService.CurrentProjectModel;
            _currentRail = _currentProjectService.CurrentRail;
            _powerSourceRepository = powerSourceRepository;
            _cableRepository = cableRepository;
            _productRepository = productRepository;
            _enclosureService = enclosureService;
            // A board with no main incoming device gives false, so the threshold row starts
            // hidden.
            _isIdnThresholdVisible = _currentBoard.MainIncomingDevice?.IsMainIncomingBreaker ?? false;
            _distributionTreeService = _marketFeatureService.CreateDistributionTreeService();

            // Caliber is shown on every market except the Netherlands and Swiss ones. For example,
            // IsSwissMarket true gives false.
            _isCaliberVisible = !_marketFeatureService.IsNetherlandsMarket && !_marketFeatureService.IsSwissMarket;
            if (_marketFeatureService.IsNetherlandsMarket)
            {
                _visionCabinetProduct = _currentProject.VisionCabinetProduct;
                IsPowerSystemEditable = _visionCabinetProduct == null;
                IsMainIncomingDeviceTypeEditable = IsPowerSystemEditable;
            }
            // Runs after the Netherlands block, so an existing meter board configuration locks the
            // network type even when there is no _visionCabinetProduct.
            // IsMainIncomingDeviceTypeEditable was copied earlier, so this block leaves it
            // unchanged.
            if (_currentProjectService.IsMeterBoardConfigurationCreated)
            {
                IsPowerSystemEditable = false;
                IsCableSizeEditable = false;
            }

        }

        #endregion

        #region Properties

        /// <summary>
        /// Starts true. The constructor can set it to false, and Initialize combines it with
        /// &amp;=, so Initialize can only clear it and never re-enable it.
        /// </summary>
        private bool _isPowerSystemEditable = true;
        public bool IsPowerSystemEditable
        {
            get => _isPowerSystemEditable;
            set => SetProperty(ref _isPowerSystemEditable, value);
        }

        /// <summary>
        /// Cleared only in the constructor once a meter board configuration exists.
        /// </summary>
        private bool _isCableSizeEditable = true;
        public bool IsCableSizeEditable
        {
            get => _isCableSizeEditable;
            set => SetProperty(ref _isCableSizeEditable, value);
        }

        public ICommand ChangePowerSupplyCommand
        {
            get => _changePowerSupplyCommand;
            set => SetProperty(ref _changePowerSupplyCommand, value);
        }

        public ICommand ChangePowerSystemCommand
        {
            get => _changePowerSystemCommand;
            set => SetProperty(ref _changePowerSystemCommand, value);
        }

        public ICommand ChangePowerCommand
        {
            get => _changePowerCommand;
            set => SetProperty(ref _changePowerCommand, value);
        }

        public ICommand ChangeConnectionsCommand
        {
            get => _changeConnectionsCommand;
            set => SetProperty(ref _changeConnectionsCommand, value);
        }

        public ICommand ChangeMainIncomingDeviceTypeCommand
        {
            get => _changeMainIncomingDeviceTypeCommand;
            set => SetProperty(ref _changeMainIncomingDeviceTypeCommand, value);
        }

        public ICommand ChangeIncomingDeviceCaliberCommand
        {
            get => _changeIncomingDeviceCaliberCommand;
            set => SetProperty(ref _changeIncomingDeviceCaliberCommand, value);
        }

        public ICommand ChangeIncomingDeviceThresholdCommand
        {
            get => _changeIncomingDeviceThresholdCommand;
            set => SetProperty(ref _changeIncomingDeviceThresholdCommand, value);
        }

        public string PowerSupplyDescription
        {
            get => _powerSupplyDescription;
            set => SetProperty(ref _powerSupplyDescription, value);
        }

        public string PowerSystemDescription
        {
            get => _powerSystemDescription;
            set => SetProperty(ref _powerSystemDescription, value);
        }

        public string PowerDescription
        {
            get => _powerDescription;
            set => SetProperty(ref _powerDescription, value);
        }

        public string ConnectionsDescription
        {
            get => _connectionsDescription;
            set => SetProperty(ref _connectionsDescription, value);
        }

        public string TypeDescription
        {
            get => _typeDescription;
            set => SetProperty(ref _typeDescription, value);
        }

        public string CaliberDescription
        {
            get => _caliberDescription;
            set => SetProperty(ref _caliberDescription, value);
        }

        /// <summary>
        /// Evaluated on each read, so it follows whatever the option repository reports at binding
        /// time.
        /// </summary>
        public bool IsMainIncomingDeviceSectionVisible => _mainIncomingDeviceOptionRepository.HasAnyVisibleOption;

        public bool IsCaliberVisible
        {
            get => _isCaliberVisible;
            set => SetProperty(ref _isCaliberVisible, value);
        }

        public bool IsPowerSupplyItemVisible => _marketFeatureService.IsPowerSupplyOptionVisible;

        /// <summary>
        /// The power picker title also switches on this flag in ChangePowerAsync.
        /// </summary>
        public bool IsCutOutFuseVisible => _marketFeatureService.IsUnitedKingdomMarket;

        public string IdnThresholdDescription
        {
            get => _idnThresholdDescription;
            set => SetProperty(ref _idnThresholdDescription, value);
        }

        public bool IsIdnThresholdVisible
        {
            get => _isIdnThresholdVisible;
            set => SetProperty(ref _isIdnThresholdVisible, value);
        }

        #endregion

        #region Methods

        /// <summary>
        /// A closed view model skips both the base handling and the analytics event.
        /// </summary>
        public override void ViewAppeared()
        {
            if (IsClosed)
            {
                return;
            }

            base.ViewAppeared();

            AnalyticsService.TrackEvent("PowerSource");
        }

        /// <summary>
        /// Fills all descriptions and runs rule validation, then counts the distinct network types
        /// the catalog offers for the board's supply type. For example, if only SinglePhase entries
        /// exist for the current supply type, Count() is 1 and the network type row becomes
        /// read-only.
        /// </summary>
        public override async Task Initialize()
        {
            UpdateValues();
            // Assumes the board has a power source, since PowerSourceType is read without a null
            // check.
            var powerSources = await GetAvailablePowerSourcesAsync(_currentBoard.PowerSource.PowerSourceType);
            var hasAtLeastTwoPowerSources = powerSources.Count() > 1;
            IsPowerSystemEditable &= hasAtLeastTwoPowerSources;
        }

        /// <summary>
        /// All seven commands share the base class CanExecute predicate. The base setup runs after
        /// these assignments.
        /// </summary>
        protected override void SetupCommands()
        {
            ChangePowerSupplyCommand = new MvxAsyncCommand(ChangePowerSupplyAsync, CanExecute);
            ChangePowerSystemCommand = new MvxAsyncCommand(ChangePowerSystemAsync, CanExecute);
            ChangePowerCommand = new MvxAsyncCommand(ChangePowerAsync, CanExecute);
            ChangeConnectionsCommand = new MvxAsyncCommand(ChangeConnectionsAsync, CanExecute);
            ChangeMainIncomingDeviceTypeCommand = new MvxAsyncCommand(ChangeMainIncomingDeviceTypeAsync, CanExecute);
            ChangeIncomingDeviceCaliberCommand = new MvxAsyncCommand(ChangeIncomingDeviceCaliberAsync, CanExecute);
            ChangeIncomingDeviceThresholdCommand = new MvxAsyncCommand(ChangeIncomingDeviceThresholdAsync, CanExecute);

            base.SetupCommands();
        }

        /// <summary>
        /// Offers the breakers that have the current device's pole count and caliber, labelled by
        /// their sensitivity, so that only the residual threshold changes.
        /// </summary>
        private async Task ChangeIncomingDeviceThresholdAsync()
        {
            // Without a main incoming device there is no caliber to match, so nothing is shown.
            if (_currentBoard?.MainIncomingDevice == null)
            {
                return;
            }

            var previouslySelectedValue = _currentBoard.MainIncomingDevice.Id;

            int GetNumberOfProtectedPoles() => GetNumberOfProtectedPolesInMainIncomingDevice();

            var mainIncomingDevices = await _productRepository.GetAllIncomingDevicesAsync();
            // The query is deferred, so the filter and the current device's caliber are evaluated
            // when the picker enumerates the values, not here.
            var eligibleIncomingDevices = mainIncomingDevices
                .Where(product => product.IsMainIncomingBreaker &&
                                  product.NumberPole == GetNumberOfProtectedPoles() &&
                                  product.MainIncomingBreakerCaliber == _currentBoard.MainIncomingDevice.MainIncomingBreakerCaliber);
            var availableValues = eligibleIncomingDevices
                .Select(product => new ListPickerValueModel
                {
                    Value = product.Id,
                    Label = GetMainIncomingDeviceIdnThreshold(product),
                    IsSelected = product.Id == previouslySelectedValue
                });

            var parameters = new ListPickerParameter
            {
                AvailableValues = availableValues,
                Title = AppResources.PowerSourceScreenLabelTreshold
            };

            // A null result means the picker was dismissed. An unchanged id saves nothing.
            var result = await NavigationService.SelectFromAsync(parameters);
            if (result == null || result.Value == previouslySelectedValue)
            {
                return;
            }

            // The threshold text is read from the newly loaded product, so its sensitivity string
            // is shown as stored in the catalog.
            _currentBoard.MainIncomingDevice = await _productRepository.FindByIdAsync(result.Value);
            IdnThresholdDescription = _currentBoard.MainIncomingDevice
                .MainIncomingBreakerSensitivity;
            await _projectService.SaveProjectAsync(_projectStateService.Project);
        }

        /// <summary>
        /// Offers devices of the current device type with a matching pole count, so that the rating
        /// can change while the type stays the same.
        /// </summary>
        private async Task ChangeIncomingDeviceCaliberAsync()
        {
            // These are the same market conditions that hide the caliber row, plus a board with no
            // device. In every one of these cases the picker is never opened.
            if (!_mainIncomingDeviceOptionRepository.HasAnyVisibleOption ||
                _marketFeatureService.IsNetherlandsMarket ||
                _marketFeatureService.IsSwissMarket ||
                _currentBoard == null ||
                _currentBoard.MainIncomingDevice == null)
            {
                return;
            }

            var previouslySelectedValue = _currentBoard.MainIncomingDevice.Id;
            var mainIncomingDevice = _currentBoard.MainIncomingDevice;

            // The pole count is recomputed per product from the current network type, with neutral
            // excluded on the Swedish market.
            bool Poles(IProduct product) => product.NumberPole == GetNumberOfProtectedPolesInMainIncomingDevice();
            Func<IProduct, bool> typeFilter = null;
            // Chooses the product filter by device type. For breakers, the current sensitivity is
            // also kept, so only the caliber varies among the listed entries.
            switch (_currentBoard.MainIncomingDeviceType)
            {
                case MainIncomingDeviceType.CircuitBreaker:
                    typeFilter = product => product.IsMainIncomingBreaker && product.MainIncomingBreakerSensitivity == _currentBoard.MainIncomingDevice.MainIncomingBreakerSensitivity;
                    break;
                case MainIncomingDeviceType.Switch:
                    typeFilter = product => product.IsMainIncomingSwitch;
                    break;
                case MainIncomingDeviceType.RotarySwitch:
                    typeFilter = product => product.IsMainIncomingRotarySwitch;
                    break;
                default:
                    // Any other type, such as a main RCCB, has no caliber list: nothing is listed
                    // rather than every device.
                    Logger.AddLog("Power Source ViewModel", $"Could not identify main incoming device type for product reference: {mainIncomingDevice.Reference}", true);
                    return;
            }
            // A null catalog list ends the command without opening the picker.
            var incomingDevices = await _productRepository.GetAllIncomingDevicesAsync();
            if (incomingDevices == null)
            {
                return;
            }

            // Labels come from GetMainIncomingDeviceCaliberLabel, so breakers show their
            // MainIncomingBreakerCaliber text and other devices show "Caliber A". For example,
            // Caliber 63 is shown as "63 A".
            var availableValues = incomingDevices.Where(Poles).Where(typeFilter).Select(product => new ListPickerValueModel
            {
                Value = product.Id,
                Label = GetMainIncomingDeviceCaliberLabel(product),
                IsSelected = product.Id == previouslySelectedValue
            });

            var parameter = new ListPickerParameter
            {
                AvailableValues = availableValues,
                Title = AppResources.PowerSourceScreenLabelCaliber
            };

            var result = await NavigationService.SelectFromAsync(parameter);
            if (result != null && result.Value != previouslySelectedValue)
            {
                _currentBoard.MainIncomingDevice = await _productRepository.FindByIdAsync(result.Value);
                CaliberDescription = GetMainIncomingDeviceCaliberLabel();
                await _projectService.SaveProjectAsync(_projectStateService.Project);
            }
        }

        /// <summary>
        /// Changes the kind of main incoming device. Option ids double as MainIncomingDeviceType
        /// values, and both directions of the cast depend on that match.
        /// </summary>
        private async Task ChangeMainIncomingDeviceTypeAsync()
        {
            var previouslySelectedValue = (int)_currentBoard.MainIncomingDeviceType;

            // The options are awaited before the picker opens, so the list is complete when shown.
            var result = await NavigationService.SelectFromAsync(new ListPickerParameter
            {
                AvailableValues = await GetMainIncomingDeviceTypeValuesAsync(),
                Title = AppResources.PowerSourceScreenLabelMainIncomingDevice
            });

            if (result != null && result.Value != previouslySelectedValue)
            {
                var newMainIncomingDeviceType = (MainIncomingDeviceType)result.Value;
                _currentBoard.MainIncomingDeviceType = newMainIncomingDeviceType;
                // The selected value came from this same repository's options, so FindById is
                // expected to return the option whose label is shown.
                var mainIncomingDeviceOption = _mainIncomingDeviceOptionRepository.FindById(result.Value);
                TypeDescription = mainIncomingDeviceOption.Label;
                // Choosing None downgrades the main device in the distribution tree and clears
                // both the device and its rail group Guid.
                if (newMainIncomingDeviceType == MainIncomingDeviceType.None)
                {
                    foreach (var railModel in _currentBoard.Rails)
                    {
                        if (railModel.RailProductsGroups.FirstOrDefault(rpg => rpg.RailProductGroup.Guid == _currentBoard.GuidMainIncomingDeviceGroup) != null)
                        {
                            break;
                        }
                    }

                    var rootNode = _currentProject.RootTreeNodeModel;
                    _distributionTreeService.DowngradeMainIncomingDevice(rootNode);
                    _currentBoard.MainIncomingDevice = null;
                    _currentBoard.GuidMainIncomingDeviceGroup = Guid.Empty;
                }
                else
                {
                    // Only the French market loads a default device for the new type here, sized
                    // by the protected pole count. The other market branches leave the device for
                    // HandleMainIncomingDeviceByNetworkTypeOnly or unchanged.
                    if (_marketFeatureService.IsFrenchMarket)
                    {
                        _currentBoard.MainIncomingDevice = await _productRepository.GetMainIncomingDeviceAsync(GetNumberOfProtectedPolesInMainIncomingDevice(), newMainIncomingDeviceType);
                    }

                    CaliberDescription = GetMainIncomingDeviceCaliberLabel();

                    if (_marketFeatureService.IsFrenchMarket)
                    {
                        // The threshold row appears only for circuit breakers. Its text is taken
                        // from the device just loaded for the French market.
                        var shouldShowIdnThreshold = newMainIncomingDeviceType == MainIncomingDeviceType.CircuitBreaker;
                        if (shouldShowIdnThreshold)
                        {
                            IdnThresholdDescription = _currentBoard.MainIncomingDevice
                                .MainIncomingBreakerSensitivity;
                        }

                        IsIdnThresholdVisible = shouldShowIdnThreshold;
                    }
                    else if (_marketFeatureService.IsNetherlandsMarket || _marketFeatureService.IsSwissMarket)
                    {
                        // On these markets the device is not chosen from the catalog. It follows a
                        // main switch already placed on the board's rails.
                        HandleMainIncomingDeviceByNetworkTypeOnly(_currentBoard.MainIncomingDeviceType);
                    }
                    else
                    {
                        Logger.AddLog("Power Source ViewModel", "Code should never reach this point. Maybe some new country has been added and not treated properly in here?", false);
                    }

                }

                // Reached for every accepted change, whichever branch ran above.
                await _projectService.SaveProjectAsync(_projectStateService.Project);
            }
        }

        /// <summary>
        /// Scans rails and groups in order and returns the first group whose product is a main
        /// incoming switch. Its pole count must match the network type with neutral included.
        /// Returns null when there is none.
        /// </summary>
        private RailProductGroupModel SearchEligibleMainIncomingSwitchInBoard()
        {
            var poleCount = _currentBoard.PowerSource.PowerNetworkType.NumberOfProtectedPolesInMainIncomingDevice(excludeNeutral: false);

            foreach (var distributionRailModel in _currentBoard.Rails)
            {
                foreach (var railProductGroupModel in distributionRailModel.RailProductsGroups)
                {
                    var product = railProductGroupModel.Product;
                    if (product.IsMainIncomingSwitch && product.NumberPole == poleCount)
                    {
                        return railProductGroupModel;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Builds one picker entry per option and marks the one that equals the board's current
        /// device type.
        /// </summary>
        private async Task<List<ListPickerValueModel>> GetMainIncomingDeviceTypeValuesAsync()
        {
            var options = await _mainIncomingDeviceOptionRepository.GetAllAsync();
            var optionsList = new List<ListPickerValueModel>();
            foreach (var option in options)
            {
                var item = new ListPickerValueModel
                {
                    IsSelected = option.Id == (int)_currentBoard.MainIncomingDeviceType,
                    Value = option.Id,
                    Label = GetMainIncomingDeviceTypeLabel((MainIncomingDeviceType)option.Id)
                };
                optionsList.Add(item);
            }
            return optionsList;
        }

        /// <summary>
        /// Lists one entry per supply type. Each entry is the first catalog item of its group, and
        /// the entries are ordered by that item's apparent power. For example, with LowVoltage
        /// items of 9 and 12 kVA in that order, the 9 kVA item represents LowVoltage.
        /// </summary>
        private async Task ChangePowerSupplyAsync()
        {
            var allPowerSources = await _powerSourceRepository.GetAllAsync();
            // Values are PowerSourceType cast to int, so the comparison with result.Value uses the
            // same scale.
            var previouslySelectedValue = (int)_currentBoard.PowerSource.PowerSourceType;
            var availablePowerSources = allPowerSources
                .GroupBy(powerSource => powerSource.PowerSourceType)
                .Select(powerSourceGroup => powerSourceGroup.FirstOrDefault())
                .OrderBy(powerSource => powerSource.ApparentPower);

            var availableValues = availablePowerSources
                .Select(
                    powerSource =>
                        new ListPickerValueModel
                        {
                            Value = (int)powerSource.PowerSourceType,
                            Label = GetPowerSupplyLabel(powerSource.PowerSourceType),
                            IsSelected = (int)powerSource.PowerSourceType == previouslySelectedValue
                        });

            var parameter = new ListPickerParameter
            {
                AvailableValues = availableValues,
                Title = AppResources.PowerSourceScreenLabelPowerSupply
            };

            var result = await NavigationService.SelectFromAsync(parameter);
            if (result != null && result.Value != previouslySelectedValue)
            {
                // Keeps network type, current and power; the board keeps its power source if the
                // catalog has no entry matching all of them.
                _currentBoard.PowerSource = allPowerSources.FirstOrDefault(powerSource => (int)powerSource.PowerSourceType == result.Value &&
                                                                                          powerSource.PowerNetworkType == _currentBoard.PowerSource.PowerNetworkType &&
                                                                                          powerSource.NominalCurrent == _currentBoard.PowerSource.NominalCurrent &&
                                                                                          powerSource.ApparentPower == _currentBoard.PowerSource.ApparentPower)
                    ?? _currentBoard.PowerSource;

                // Called without an argument, so the label reflects whichever source the lookup
                // above left on the board.
                PowerSupplyDescription = GetPowerSupplyLabel();

                await _projectService.SaveProjectAsync(_projectStateService.Project);
            }
        }

        /// <summary>
        /// Lists one entry per network type for the current supply type. The board change and the
        /// save run in TryChangePowerSystemAsync, passed as DoExtraWorkAsync. This method does
        /// nothing after the picker returns.
        /// </summary>
        private async Task ChangePowerSystemAsync()
        {

            var oldPowerNetworkType = _currentBoard.PowerSource.PowerNetworkType;
            var previouslySelectedValue = (int)oldPowerNetworkType;
            var availablePowerSources = await GetAvailablePowerSourcesAsync(_currentBoard.PowerSource.PowerSourceType);
            var availableValues = availablePowerSources.Select(powerSource => new ListPickerValueModel
            {
                Value = (int)powerSource.PowerNetworkType,
                Label = GetPowerSystemLabel(powerSource),
                IsSelected = (int)powerSource.PowerNetworkType == previouslySelectedValue
            });

            var parameter = new ListPickerParameter
            {
                AvailableValues = availableValues,
                Title = AppResources.PowerSourceScreenLabelPowerSystem,
                DoExtraWorkAsync = TryChangePowerSystemAsync
            };

            var result = await NavigationService.SelectFromAsync(parameter);
        }

        /// <summary>
        /// Filters by supply type, keeps the first catalog item per network type, and orders by the
        /// enum value. Initialize uses the same list to decide whether network type can be edited.
        /// </summary>
        private async Task<IEnumerable<IPowerSource>> GetAvailablePowerSourcesAsync(PowerSourceType powerSourceType)
        {
            return (await _powerSourceRepository.GetAllAsync())
                .Where(powerSource => powerSource.PowerSourceType == powerSourceType)
                .GroupBy(powerSource => powerSource.PowerNetworkType)
                .Select(powerSourceGroup => powerSourceGroup.FirstOrDefault())
                .OrderBy(powerSource => powerSource.PowerNetworkType);
        }

        /// <summary>
        /// Lists powers that keep the current network type, supply type and earthing systems.
        /// Grouping by label text merges entries that would look the same. For example, when kVA is
        /// hidden in the label, two 32 A items with different apparent power show as a single "32
        /// A".
        /// </summary>
        private async Task ChangePowerAsync()
        {
            var currentApparentPower = _currentBoard.PowerSource.ApparentPower;
            var previouslySelectedValue = _currentBoard.PowerSource.Id;
            var availablePowerSources = (await _powerSourceRepository.GetAllAsync())
                .Where(
                    powerSource =>
                        powerSource.PowerNetworkType == _currentBoard.PowerSource.PowerNetworkType &&
                        powerSource.PowerSourceType == _currentBoard.PowerSource.PowerSourceType &&
                        powerSource.EarthingSystems == _currentBoard.PowerSource.EarthingSystems
                ).GroupBy(
                    powerSource =>
                        GetPowerLabel(powerSource)).Select(
                        powerSourceGroup => powerSourceGroup.FirstOrDefault()).OrderBy(
                        powerSource => powerSource.ApparentPower);
            var availableValues = availablePowerSources.Select(
                    powerSource =>
                        new ListPickerValueModel
                        {
                            Value = powerSource.Id,
                            Label = GetPowerLabel(powerSource),
                            IsSelected = powerSource.Id == previouslySelectedValue
                        });
            var parameter = new ListPickerParameter
            {
                AvailableValues = availableValues,
                Title = IsCutOutFuseVisible ? AppResources.PowerSourceScreenLabelCutOutFuse : AppResources.PowerSourceScreenLabelPower,
                DoExtraWorkAsync = TryChangePowerAsync
            };

            var result = await NavigationService.SelectFromAsync(parameter);
        }

        /// <summary>
        /// Cable choices come from BoardTools for the board's network type. The board takes the
        /// selected cable by id, and an unchanged id saves nothing.
        /// </summary>
        private async Task ChangeConnectionsAsync()
        {
            var previouslySelectedValue = _currentBoard.Cable.Id;

            var result =
                await
                    BoardTools.SelectBoardSectionsAsync(
                        NavigationService,
                        _currentProjectService,
                        _cableRepository,
                        _currentBoard.PowerSource.PowerNetworkType);
            if (result != null && result.Value != previouslySelectedValue)
            {
                _currentBoard.Cable = await _cableRepository.FindByIdAsync(
                    result.Value);
                ConnectionsDescription = GetConnectionsLabel();
                await _projectService.SaveProjectAsync(_projectStateService.Project);
            }
        }

        /// <summary>
        /// Recomputes every description. Caliber and threshold are updated only while their rows
        /// are visible. It then reruns the real-time rules and refreshes the infringed-rule state,
        /// so the values written above are checked before the screen shows.
        /// </summary>
        private void UpdateValues()
        {
            PowerSupplyDescription = GetPowerSupplyLabel();
            PowerSystemDescription = GetPowerSystemLabel();
            PowerDescription = GetPowerLabel();
            ConnectionsDescription = GetConnectionsLabel();
            TypeDescription = GetMainIncomingDeviceTypeLabel(_currentBoard.MainIncomingDeviceType);
            if (IsCaliberVisible)
            {
                CaliberDescription = GetMainIncomingDeviceCaliberLabel();
            }

            if (IsIdnThresholdVisible)
            {
                IdnThresholdDescription = GetMainIncomingDeviceIdnThreshold();
            }

            _projectBoardNodeService.ValidateRealTimeRules(_projectStateService.DistributionBoardNode);
            _currentProjectService.SetInfringedRules();
        }

        /// <summary>
        /// Undefined means "use the board's source". Only LowVoltage has a label and every other
        /// type gives an empty string. A board with no source and no argument also gives an empty
        /// string.
        /// </summary>
        private string GetPowerSupplyLabel(PowerSourceType powerSourceType = PowerSourceType.Undefined)
        {
            if (powerSourceType == PowerSourceType.Undefined && _currentBoard.PowerSource != null)
            {
                powerSourceType = _currentBoard.PowerSource.PowerSourceType;
            }

            return powerSourceType == PowerSourceType.LowVoltage ? AppResources.GlobalLowVoltage : string.Empty;
        }

        /// <summary>
        /// On the Netherlands market with a _visionCabinetProduct, the cabinet's network type wins
        /// over any argument. Only SinglePhase and ThreePhaseWithNeutral have labels; anything
        /// else, including a null source, gives an empty string.
        /// </summary>
        private string GetPowerSystemLabel(IPowerSource powerSource = null)
        {
            PowerNetworkType powerNetworkType;
            if (_marketFeatureService.IsNetherlandsMarket && _visionCabinetProduct != null)
            {
                powerNetworkType = _visionCabinetProduct.PowerNetworkType;
            }
            else
            {
                powerSource = powerSource ?? _currentBoard.PowerSource;
                powerNetworkType = powerSource?.PowerNetworkType ?? PowerNetworkType.Undefined;
            }

            switch (powerNetworkType)
            {
                case PowerNetworkType.SinglePhase:
                    return AppResources.GlobalSinglePhase;
                case PowerNetworkType.ThreePhaseWithNeutral:
                    return AppResources.GlobalThreePhaseWithNeutral;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Uses the argument or the board's source. For example, NominalCurrent 40 and
        /// ApparentPower 9 give "40 A - 9 kVA" where the market shows apparent power, and "40 A"
        /// otherwise.
        /// </summary>
        private string GetPowerLabel(IPowerSource powerSource = null)
        {
            powerSource = powerSource ?? _currentBoard.PowerSource;

            if (powerSource == null)
            {
                return string.Empty;
            }

            var template = _marketFeatureService.IsApparentPowerVisibleInPowerLabel ? "{0} A - {1} kVA" : "{0} A";
            return string.Format(template, powerSource.NominalCurrent, powerSource.ApparentPower);
        }

        private string GetConnectionsLabel(ICable cable = null)
        {
            // The "0.#" format drops a zero fraction, so 16 gives "16 mm²" and 2.5 gives "2.5
            // mm²". A null cross-section gives an empty string.
            string GetCableLabel(decimal? crossSection) => crossSection == null ? string.Empty : $"{crossSection:0.#} mm²";

            cable = cable ?? _currentBoard.Cable;
            return GetCableLabel(cable?.CrossSectionLine);
        }

        /// <summary>
        /// Breakers use their MainIncomingBreakerCaliber text as stored. Other devices get their
        /// numeric Caliber with " A" appended.
        /// </summary>
        private string GetMainIncomingDeviceCaliberLabel(IProduct product = null)
        {
            product = product ?? _currentBoard.MainIncomingDevice;

            if (product == null)
            {
                return string.Empty;
            }

            return !product.IsMainIncomingBreaker ? $"{product.Caliber} A" : product.MainIncomingBreakerCaliber;
        }

        /// <summary>
        /// Only a breaker has a residual threshold. A null device or a non-breaker gives an empty
        /// string.
        /// </summary>
        private string GetMainIncomingDeviceIdnThreshold(IProduct product = null)
        {
            product = product ?? _currentBoard.MainIncomingDevice;
            return product == null || !product.IsMainIncomingBreaker ? string.Empty : product.MainIncomingBreakerSensitivity;
        }

        /// <summary>
        /// On the Netherlands market with a _visionCabinetProduct, the shown type comes from the
        /// cabinet: Switch if it has a main switch, otherwise None. An id with no matching option
        /// gives an empty string.
        /// </summary>
        private string GetMainIncomingDeviceTypeLabel(MainIncomingDeviceType mainIncomingDeviceType)
        {
            if (_marketFeatureService.IsNetherlandsMarket && _visionCabinetProduct != null)
            {
                mainIncomingDeviceType = _visionCabinetProduct.HasMainIncomingSwitch
                    ? MainIncomingDeviceType.Switch
                    : MainIncomingDeviceType.None;
            }
            var mainIncomingDeviceOption = _mainIncomingDeviceOptionRepository.FindById((int)mainIncomingDeviceType);
            return mainIncomingDeviceOption == null ? string.Empty : mainIncomingDeviceOption.Label;
        }

        /// <summary>
        /// Picker callback for a network type change. It swaps power source, cable and main
        /// incoming device together. The return value reports whether the change was kept, and on
        /// false the three board values are restored. Picking the current network type returns true
        /// and changes nothing.
        /// </summary>
        private async Task<bool> TryChangePowerSystemAsync(ListPickerValueModel listPickerValue)
        {
            if ((int)_currentBoard.PowerSource.PowerNetworkType == listPickerValue.Value)
            {
                return true;
            }

            // Snapshots taken before any write, used by every rollback branch below.
            var oldPowerSource = _currentBoard.PowerSource;
            var oldCable = _currentBoard.Cable;
            var oldMainIncomingDevice = _currentBoard.MainIncomingDevice;
            var allPowerSources = await _powerSourceRepository.GetAllAsync();
            // First tries to keep the supply type, current and power on the new network type.
            var powerSource = allPowerSources.FirstOrDefault(powerSource1 => powerSource1.PowerSourceType == _currentBoard.PowerSource.PowerSourceType &&
                                                                             (int)powerSource1.PowerNetworkType == listPickerValue.Value &&
                                                                             powerSource1.NominalCurrent == _currentBoard.PowerSource.NominalCurrent &&
                                                                             powerSource1.ApparentPower == _currentBoard.PowerSource.ApparentPower);

            if (powerSource == null)
            {
                // Falls back to the catalog default for the supply and network type when no item
                // has the same current and power.
                powerSource = allPowerSources.FirstOrDefault(ps => ps.PowerSourceType == _currentBoard.PowerSource.PowerSourceType &&
                                                                   (int)ps.PowerNetworkType == listPickerValue.Value &&
                                                                   ps.IsDefault);
            }

            _currentBoard.PowerSource = powerSource;

            var cables = await _cableRepository.GetAllAsync();
            // Keeps the cable cross-section and switches the wire count: 3 wires for single phase,
            // otherwise 5. For example, a 10 mm² three-wire cable becomes the 10 mm² five-wire
            // cable when moving to three-phase. With no such cable the board gets null.
            _currentBoard.Cable = cables.FirstOrDefault(cable => cable.CrossSectionLine == _currentBoard.Cable.CrossSectionLine && cable.NumberWire == (_currentBoard.PowerSource.PowerNetworkType == PowerNetworkType.SinglePhase ? 3 : 5));

            IProduct newMainIncomingDevice = null;
            // Markets without a main incoming device skip straight to the refresh, enclosure
            // computation and save.
            if (_marketFeatureService.CanHaveMainIncomingDevice)
            {
                if (_marketFeatureService.IsNetherlandsMarket || _marketFeatureService.IsSwissMarket)
                {
                    HandleMainIncomingDeviceByNetworkTypeOnly(_currentBoard.MainIncomingDeviceType);
                }
                else
                {
                    // Other markets first look for an equivalent of the old device with the new
                    // pole count. If there is none, they take the repository default for that pole
                    // count and the current device type.
                    if (!oldMainIncomingDevice.IsNull())
                    {
                        newMainIncomingDevice = await FindNewMainIncomingDeviceAsync(oldMainIncomingDevice);
                    }

                    if (newMainIncomingDevice == null)
                    {
                        newMainIncomingDevice = await _productRepository.GetMainIncomingDeviceAsync(GetNumberOfProtectedPolesInMainIncomingDevice(), _currentBoard.MainIncomingDeviceType);
                    }

                    _currentBoard.MainIncomingDevice = newMainIncomingDevice;
                }

                // Placing the device on a rail applies only where the market puts it inside the
                // board, and not on the Netherlands or Swiss markets, which were handled above.
                if (_marketFeatureService.IsMainIncomingDeviceInsideDistributionBoard &&
                    !_marketFeatureService.IsNetherlandsMarket &&
                    !_marketFeatureService.IsSwissMarket)
                {
                    // Finds the rail holding the old device by matching both Id and Guid. When one
                    // is found, the old group is replaced in place. A failed replacement restores
                    // the snapshots and rejects the selection.
                    var railModel = _currentBoard.Rails.FirstOrDefault(r => r.RailProductsGroups.Any(rpg => rpg.Product != null &&
                                                                                                           oldMainIncomingDevice != null && rpg.Product.Id == oldMainIncomingDevice.Id &&
                                                                                                           rpg.Product.Guid == oldMainIncomingDevice.Guid));
                    if (railModel != null)
                    {
                        var oldMidRailProductGroup =
                               railModel.RailProductsGroups.FirstOrDefault(rpg => rpg.Product.Id == oldMainIncomingDevice.Id &&
                                                                                  rpg.Product.Guid == oldMainIncomingDevice.Guid);
                        var replacementSucceeded = await _productReplacementService.TryReplaceAsync(_currentProject,
                            oldMidRailProductGroup,
                            newMainIncomingDevice);
                        if (!replacementSucceeded)
                        {
                            _currentBoard.PowerSource = oldPowerSource;
                            _currentBoard.Cable = oldCable;
                            _currentBoard.MainIncomingDevice = oldMainIncomingDevice;
                            return false;
                        }
                    }
                    else
                    {
                        // Without an existing group, the new device is appended at the end of
                        // _currentRail if it fits. For example, 4 free modules and a 2-module
                        // device fit, while 1 free module leads to the enlargement prompt.
                        var moduleCountOfNewMainIncomingDevice = newMainIncomingDevice.NumberModule;
                        if (_currentRail.AvailableSpaceAtTheEndInModules >= moduleCountOfNewMainIncomingDevice)
                        {
                            await AddMainIncomingSwitchInBoardAndTreeAsync(newMainIncomingDevice);
                        }
                        else
                        {
                            // Not enough room: the user is asked to enlarge the enclosure or add a
                            // rail. If they decline, the change is undone.
                            var biggerRailObtainedOrAdded = await AskForBiggerRailOrNewRailAsync(newMainIncomingDevice);
                            if (!biggerRailObtainedOrAdded)
                            {
                                _currentBoard.PowerSource = oldPowerSource;
                                _currentBoard.Cable = oldCable;
                                _currentBoard.MainIncomingDevice = oldMainIncomingDevice;
                                return false;
                            }
                        }
                    }
                }
            }

            // Refreshes all labels and rules, recomputes the default enclosure for the new
            // contents, then saves.
            UpdateValues();

            _enclosureService.EnclosureComputingService.ComputeDefaultEnclosurePermutation(_currentProject, null);
            await _projectService.SaveProjectAsync(_projectStateService.Project);
            return true;
        }

        /// <summary>
        /// Asks to widen the enclosure, or if that fails to add a rail. When either succeeds, the
        /// switch is appended to the current rail.
        /// </summary>
        private async Task<bool> AskForBiggerRailOrNewRailAsync(IProduct mainIncomingSwitch)
        {
            var confimedBiggerRailAddition = await ConfirmBiggerRailAsync(mainIncomingSwitch, true);
            if (confimedBiggerRailAddition)
            {
                await AddMainIncomingSwitchInBoardAndTreeAsync(mainIncomingSwitch);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The required width is the rail's current product width plus the switch. For example, 10
        /// + 2 = 12 modules. If widening fails, a new rail is tried only while canConfirmNewRail is
        /// true.
        /// </summary>
        private async Task<bool> ConfirmBiggerRailAsync(IProduct mainIncomingSwitch, bool canConfirmNewRail)
        {
            var newRailProductsWidthInModules = _currentRail.ProductsWidthInModules + mainIncomingSwitch.NumberModule;
            var setSuccessful = await _enclosureService.TrySetEnclosureWithBiggerModuleCountAsync(newRailProductsWidthInModules, canConfirmNewRail);
            if (setSuccessful)
            {
                return true;
            }

            // ConfirmNewRailAdditionAsync calls back with false, so the widen and new-rail
            // attempts alternate at most once each.
            return canConfirmNewRail && await ConfirmNewRailAdditionAsync(mainIncomingSwitch);
        }

        /// <summary>
        /// Asks the enclosure service for one more rail, then adds it. The new rail becomes the
        /// current rail both here and in ICurrentProjectService, so that later additions target it.
        /// </summary>
        private async Task<bool> ConfirmNewRailAdditionAsync( IProduct mainIncomingSwitch)
        {
            var setSuccessful = await _enclosureService.TrySetEnclosureWithBiggerRailCountAsync(true, true);
            if (setSuccessful)
            {
                var railModel = await _enclosureService.AddNewRailAsync();
                if (railModel != null)
                {
                    _currentRail = railModel;
                    _currentProjectService.CurrentRail = railModel;
                }

                // If the switch still does not fit on the new active rail, a single further
                // widening attempt is made, without offering another rail.
                var switchFit = _enclosureService.CheckAvailableSpaceOnActiveRail(mainIncomingSwitch.NumberModule);
                if (switchFit)
                {
                    return true;
                }

                return await ConfirmBiggerRailAsync(mainIncomingSwitch, false);
            }

            return false;
        }

        /// <summary>
        /// Picker callback for a power change. It sets the chosen power source, then finds and
        /// places a matching main incoming device. If no device can be found or placed, the old
        /// source and device are restored. Choosing the current source returns true and changes
        /// nothing.
        /// </summary>
        private async Task<bool> TryChangePowerAsync(ListPickerValueModel listPickerValue)
        {
            if (_currentBoard.PowerSource?.Id == listPickerValue.Value)
            {
                return true;
            }

            var oldPowerSource = _currentBoard.PowerSource;
            var oldMainIncomingDevice = _currentBoard.MainIncomingDevice;

            var selectedPowerSource = await _powerSourceRepository.FindByIdAsync(listPickerValue.Value);
            var allPowerSources = await _powerSourceRepository.GetAllAsync();

            if (oldPowerSource == null)
            {
                var equivalentPower = allPowerSources
                    .FirstOrDefault(powerSource => powerSource.PowerSourceType == oldPowerSource.PowerSourceType
                                                   && powerSource.PowerNetworkType == oldPowerSource.PowerNetworkType
                                                   && powerSource.NominalCurrent == selectedPowerSource.NominalCurrent
                                                   && powerSource.ApparentPower == selectedPowerSource.ApparentPower);
                selectedPowerSource = equivalentPower ?? selectedPowerSource;
            }

            // A board without a power source rejects the selection.
            if (_currentBoard.PowerSource == null)
            {
                return false;
            }

            // Set before the device lookup, because FindNewMainIncomingDeviceAsync and the pole
            // count read the board's new source. For example, on current-enforcing markets the new
            // device's caliber must equal this source's nominal current.
            _currentBoard.PowerSource = selectedPowerSource;
            PowerDescription = GetPowerLabel();

            IProduct newMainIncomingDevice = null;
            // The Netherlands and Swiss markets, and markets without a main device, only change
            // the power source here.
            if (_marketFeatureService.CanHaveMainIncomingDevice && !_marketFeatureService.IsNetherlandsMarket && !_marketFeatureService.IsSwissMarket)
            {
                // With type None there is no old device to match, so the repository default for
                // None is requested instead.
                if (_currentBoard.MainIncomingDeviceType != MainIncomingDeviceType.None && !oldMainIncomingDevice.IsNull())
                {
                    newMainIncomingDevice = await FindNewMainIncomingDeviceAsync(oldMainIncomingDevice);
                }

                if (newMainIncomingDevice.IsNull())
                {
                    newMainIncomingDevice = await _productRepository.GetMainIncomingDeviceAsync(GetNumberOfProtectedPolesInMainIncomingDevice(), _currentBoard.MainIncomingDeviceType);
                }

                // Finding no device at all undoes the power change and rejects the selection.
                if (newMainIncomingDevice.IsNull())
                {
                    _currentBoard.PowerSource = oldPowerSource;
                    PowerDescription = GetPowerLabel();
                    return false;
                }

                _currentBoard.MainIncomingDevice = newMainIncomingDevice;

                // The same placement rules as in TryChangePowerSystemAsync: replace the old group
                // in place when it is on a rail, otherwise append or ask for more room. Each
                // failure restores source, device and label. The cable is untouched here, so it is
                // not restored.
                if (_marketFeatureService.IsMainIncomingDeviceInsideDistributionBoard)
                {
                    var railModel = _currentBoard.Rails.FirstOrDefault(r => r.RailProductsGroups.Any(rpg => rpg.Product != null &&
                                                                                                           oldMainIncomingDevice != null && rpg.Product.Id == oldMainIncomingDevice.Id &&
                                                                                                           rpg.Product.Guid == oldMainIncomingDevice.Guid));
                    if (railModel != null)
                    {
                        var oldMidRailProductGroup =
                            railModel.RailProductsGroups.FirstOrDefault(rpg => rpg.Product.Id == oldMainIncomingDevice.Id && rpg.Product.Guid == oldMainIncomingDevice.Guid);
                        var replacementSucceeded = await _productReplacementService.TryReplaceAsync(_currentProject, oldMidRailProductGroup, newMainIncomingDevice);
                        if (!replacementSucceeded)
                        {
                            _currentBoard.PowerSource = oldPowerSource;
                            _currentBoard.MainIncomingDevice = oldMainIncomingDevice;
                            PowerDescription = GetPowerLabel();
                            return false;
                        }
                    }
                    else if (_currentBoard.MainIncomingDevice != null)
                    {
                        var moduleCountOfNewMainIncomingDevice = newMainIncomingDevice.NumberModule;
                        if (_currentRail.AvailableSpaceAtTheEndInModules >= moduleCountOfNewMainIncomingDevice)
                        {
                            await AddMainIncomingSwitchInBoardAndTreeAsync(newMainIncomingDevice);
                        }
                        else
                        {
                            var biggerRailObtainedOrAdded = await AskForBiggerRailOrNewRailAsync(newMainIncomingDevice);
                            if (!biggerRailObtainedOrAdded)
                            {
                                _currentBoard.PowerSource = oldPowerSource;
                                _currentBoard.MainIncomingDevice = oldMainIncomingDevice;
                                PowerDescription = GetPowerLabel();
                                return false;
                            }
                        }
                    }

                }
            }

            // Unlike the network type change, this path refreshes only the power label before
            // saving and rerunning the rules.
            await _projectService.SaveProjectAsync(_projectStateService.Project);
            _projectBoardNodeService.ValidateRealTimeRules(_projectStateService.DistributionBoardNode);
            _currentProjectService.SetInfringedRules();
            return true;
        }

        /// <summary>
        /// Points the board at a main switch already on the rails rather than one chosen from the
        /// catalog. Type None, or no suitable switch found, clears the device and its group Guid
        /// and downgrades the tree. A found switch is adopted only if the tree accepts it as main
        /// switch; otherwise the board is left as it was.
        /// </summary>
        private void HandleMainIncomingDeviceByNetworkTypeOnly(MainIncomingDeviceType mainIncomingDeviceType)
        {
            RailProductGroupModel switchInBoard = null;
            if (mainIncomingDeviceType != MainIncomingDeviceType.None)
            {
                switchInBoard = SearchEligibleMainIncomingSwitchInBoard();
            }

            if (switchInBoard == null)
            {
                _currentBoard.MainIncomingDevice = null;
                _currentBoard.GuidMainIncomingDeviceGroup = Guid.Empty;
                _distributionTreeService.DowngradeMainIncomingDevice(_currentProject.RootTreeNodeModel);
            }
            else
            {
                if (_distributionTreeService.SetOrReplaceMainSwitch(_currentProject.RootTreeNodeModel, switchInBoard))
                {
                    _currentBoard.MainIncomingDevice = switchInBoard.Product;
                    _currentBoard.GuidMainIncomingDeviceGroup = switchInBoard.RailProductGroup.Guid;
                }
            }
        }

        /// <summary>
        /// Builds a rail group for the switch and gives it the first Switch appliance and an
        /// automatic marking. It adds the group to _currentRail and points the board's group Guid
        /// at it, then asks the tree to promote it to main switch. A refused promotion removes the
        /// group and restores the previous Guid, returning false.
        /// </summary>
        private async Task<bool> AddMainIncomingSwitchInBoardAndTreeAsync(IProduct mainIncomingSwitch)
        {
            var railProductGroupFactory = Mvx.IoCProvider.Resolve<IRailProductGroupFactory>();
            var applianceRepository = Mvx.IoCProvider.Resolve<IApplianceRepository>();
            var railProductGroup = await railProductGroupFactory
                .CreateNewAsync(mainIncomingSwitch);

            var appliance = applianceRepository.FindFirstByType(ApplianceType.Switch);
            railProductGroup.Appliance = appliance;
            // Marking sort and number come from the automatic marking service for the switch's
            // main behavior and are copied onto the group before it is wrapped in a model.
            Mvx.IoCProvider.Resolve<IAutomaticMarkingService>().AutomaticMarkingText(_currentProject.DistributionBoardNode, mainIncomingSwitch.MainBehavior, out var markingSort, out var markingNumber);
            railProductGroup.MarkingNumber = markingNumber;
            railProductGroup.MarkingSort = markingSort;

            var railProductGroupModel = Mvx.IoCProvider
                .IoCConstruct<Models.Factory.RailProductGroupModelFactory>()
                .CreateInstance(railProductGroup);
            railProductGroupModel.ApplianceText = appliance.Label;

            _currentRail.AddRailProductGroup(_currentProject, railProductGroupModel, true);
            // The earlier Guid is kept so a failed promotion can put the board back as it was.
            var oldMainIncomingDeviceId = _currentBoard.GuidMainIncomingDeviceGroup;
            _currentBoard.GuidMainIncomingDeviceGroup = railProductGroup.Guid;
            var rootTreeNode = _currentProject.RootTreeNodeModel;
            var switchPromotedToMainSwitch =
                _distributionTreeService.TryPromoteSwitchToMainSwitch(rootTreeNode, railProductGroupModel);
            if (!switchPromotedToMainSwitch)
            {
                _currentRail.RemoveRailProductGroup(railProductGroupModel);
                _currentBoard.GuidMainIncomingDeviceGroup = oldMainIncomingDeviceId;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Looks for the catalog device that should replace the old one after a network type or
        /// power change. It returns the first match in catalog order, or null.
        /// </summary>
        private async Task<IProduct> FindNewMainIncomingDeviceAsync(IProduct oldMainIncomingDevice)
        {
            int GetNumberOfProtectedPoles() => GetNumberOfProtectedPolesInMainIncomingDevice();

            var mainIncomingDevices = await _productRepository.GetAllIncomingDevicesAsync();

            Func<IProduct, bool> criteria = null;
            // On markets where the power current dictates the device, the device must be a
            // non-breaker whose Caliber equals the power source's nominal current and whose pole
            // count matches. Its switch flag must equal IsPolishMarket.
            if (_marketFeatureService.IsPowerCurrentEnforcingMainIncomingDevice)
            {
                var swedishMarket = _marketFeatureService.IsSwedishMarket;
                criteria = product =>
                    !product.IsMainIncomingBreaker &&
                    product.IsMainIncomingSwitch == _marketFeatureService.IsPolishMarket &&
                    product.IsMainIncomingRotarySwitch == (swedishMarket && (!swedishMarket || product.ProductDisplayMode != ProductDisplayMode.Rotary)) &&
                    product.NumberPole == GetNumberOfProtectedPoles() &&
                    product.Caliber == _currentBoard.PowerSource.NominalCurrent;
            }
            else
            {
                // Elsewhere the device must be of the same kind as the old one and have the same
                // breaker caliber and sensitivity strings. Only the pole count is taken from the
                // new network type.
                criteria = product =>
                    product.IsMainIncomingBreaker == oldMainIncomingDevice.IsMainIncomingBreaker &&
                    product.IsMainIncomingSwitch == oldMainIncomingDevice.IsMainIncomingSwitch &&
                    product.IsMainIncomingRotarySwitch == oldMainIncomingDevice.IsMainIncomingRotarySwitch &&
                    product.MainIncomingBreakerCaliber == oldMainIncomingDevice.MainIncomingBreakerCaliber &&
                    product.MainIncomingBreakerSensitivity == oldMainIncomingDevice.MainIncomingBreakerSensitivity &&
                    product.NumberPole == GetNumberOfProtectedPoles();
            }

            return mainIncomingDevices.FirstOrDefault(criteria);
        }
		
        /// <summary>
        /// The pole count is derived from the board's current network type, and the Swedish market
        /// excludes neutral. Callers must set the new PowerSource before calling it, so that the
        /// count matches the new network.
        /// </summary>
        private int GetNumberOfProtectedPolesInMainIncomingDevice()
        {
            var swedishMarket = _marketFeatureService.IsSwedishMarket;
            return _currentBoard.PowerSource.PowerNetworkType.NumberOfProtectedPolesInMainIncomingDevice(excludeNeutral: swedishMarket);
        }

        #endregion
    }
}
