/*
 * Backs the properties panel for one product group on a distribution board rail. It reads the
 * group selected in the current project service and exposes its reference, caliber, appliance,
 * location and marking for binding. Its commands open picker or editor screens and write the
 * results back. RefreshProductModel must run whenever the selection changes, because it moves the
 * PropertyChanged forwarding and re-raises every binding. The parent board view model is shared
 * state: commands set its ProductToChange, CurrentRailProductGroup and visibility flag and request
 * electrical tree rebuilds, and ViewAppeared later consumes ProductToChange to do the actual
 * product replacement. Validation and deletion save the project, and validation may promote the
 * edited product to the board's main incoming switch or main surge protection device, depending on
 * market features.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using RenroFen.Extensions;
using RenroFen.Messages;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.Services.Factory;
using RenroFen.ViewModels.Options;

namespace RenroFen.ViewModels.Projects.DistributionBoard
{
    /// <summary>
    /// Class ProductPropertiesViewModel.
    /// </summary>
    /// <seealso cref="BaseNavigationViewModel" />
    public class ProductPropertiesViewModel : BaseNavigationViewModel
    {
        /// <summary>
        /// Repositories and services used directly on every path; all are assigned once in the
        /// constructor and never replaced.
        /// </summary>
        private readonly IProductRepository _productRepository;
        private readonly IPowerSourceRepository _powerSourceRepository;
        private readonly IApplianceRepository _applianceRepository;
        private readonly ICompositionElectricalNodeRepository _compositionElectricalNodeRepository;
        
        private readonly IProductReplacementService _productReplacementService;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IDistributionTreeService _distributionTreeService;
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectService _projectService;
        private readonly IProjectBoardNodeService _projectBoardNodeService;
        private readonly IProjectStateService _projectStateService;
        private readonly INavigationParameterService _navigationParameterService;

        /// <summary>
        /// Used only by CanMove, to read the consumer unit product behind the board node.
        /// </summary>
        private readonly IConsumerUnitProductRepository _consumerUnitProductRepository;
        /// <summary>
        /// These two are created through CreateALazyFor and read through Value only during
        /// validation, so they are resolved on first use there.
        /// </summary>
        private readonly System.Lazy<ISurgeProtectionProductRepository> _lazySurgeProtectionProductRepository;
        private readonly System.Lazy<IPowerSourceRepository> _lazyPowerSourceRepository;

        /// <summary>
        /// Has only a setter and is dereferenced without null checks by ViewAppeared, validation
        /// and every command, so it must be assigned before any of those run.
        /// </summary>
        private BaseRailedBoardMainViewModel _parentViewModel;
        /// <summary>
        /// The group being edited. Only RefreshProductModel replaces it, and it also moves the
        /// PropertyChanged subscription with it.
        /// </summary>
        private RailProductGroupModel _currentRailProductGroupModel;

        /// <summary>
        /// Created on the first read of ValidateCommand and reused after that.
        /// </summary>
        private MvxAsyncCommand _validateCommand;
        /// <summary>
        /// The eight command fields are filled in SetupCommands through the property setters below,
        /// which raise change notifications so that bound views pick up the new instances.
        /// </summary>
        private ICommand _changeCaliberCommand;
        private ICommand _changeLocationCommand;
        private ICommand _changeApplianceCommand;
        private ICommand _changeMarkingCommand;
        private ICommand _changeReferenceCommand;
        private ICommand _duplicateProductCommand;
        private ICommand _deleteProductCommand;
        private ICommand _moveProductCommand;

        private readonly IMvxMessenger _messenger;

        public ProductPropertiesViewModel(IMvxLogProvider logProvider,
            IMvxMessenger mvxMessenger,
            IProductRepository productRepository,
            IApplianceRepository applianceRepository,
            ICompositionElectricalNodeRepository compositionElectricalNodeRepository,
            IProductReplacementService productReplacementService,
            IMarketFeatureService marketFeatureService,
            IUserDialogs userDialogs,
            ICurrentProjectService currentProjectService,
            IProjectService projectService,
            IProjectBoardNodeService projectBoardNodeService,
            IProjectStateService projectStateService,
            IDistributionTreeServiceFactory distributionTreeServiceFactory,
            IMvxNavigationService navigationService,
            IAnalyticsService analyticsService,
            INavigationParameterService navigationParameterService,
            IPowerSourceRepository powerSourceRepository,
            IConsumerUnitProductRepository consumerUnitProductRepository)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _messenger = mvxMessenger;
            _productRepository = productRepository;
            _applianceRepository = applianceRepository;
            _compositionElectricalNodeRepository = compositionElectricalNodeRepository;
            _productReplacementService = productReplacementService;
            _marketFeatureService = marketFeatureService;
            _currentProjectService = currentProjectService;
            _projectService = projectService;
            _projectBoardNodeService = projectBoardNodeService;
            _projectStateService = projectStateService;
            // The tree service instance comes from a factory, so each view model gets its own
            // instance.
            _distributionTreeService = distributionTreeServiceFactory.CreateInstance();
            _navigationParameterService = navigationParameterService;
            
            _powerSourceRepository = powerSourceRepository;
            _consumerUnitProductRepository = consumerUnitProductRepository;

            _lazySurgeProtectionProductRepository = this.CreateALazyFor<ISurgeProtectionProductRepository>();
            _lazyPowerSourceRepository = this.CreateALazyFor<IPowerSourceRepository>();
            
            // Picks up whichever group is current when the view model is constructed and
            // subscribes to its changes.
            RefreshProductModel();
        }

        /// <summary>
        /// Write-only property; the parent hands itself in here.
        /// </summary>
        public BaseRailedBoardMainViewModel ParentViewModel
        {
            set => _parentViewModel = value;
        }

        public RailProductGroupModel CurrentRailProductGroupModel => _currentRailProductGroupModel;

        public ICommand ChangeCaliberCommand
        {
            get => _changeCaliberCommand;
            set => SetProperty(ref _changeCaliberCommand, value);
        }

        public ICommand ChangeLocationCommand
        {
            get => _changeLocationCommand;
            set => SetProperty(ref _changeLocationCommand, value);
        }

        public ICommand ChangeApplianceCommand
        {
            get => _changeApplianceCommand;
            set => SetProperty(ref _changeApplianceCommand, value);
        }

        public ICommand ChangeMarkingCommand
        {
            get => _changeMarkingCommand;
            set => SetProperty(ref _changeMarkingCommand, value);
        }

        public ICommand ChangeReferenceCommand
        {
            get => _changeReferenceCommand;
            set => SetProperty(ref _changeReferenceCommand, value);
        }

        public ICommand DuplicateProductCommand
        {
            get => _duplicateProductCommand;
            set => SetProperty(ref _duplicateProductCommand, value);
        }

        public ICommand DeleteProductCommand
        {
            get => _deleteProductCommand;
            set => SetProperty(ref _deleteProductCommand, value);
        }

        public ICommand MoveProductCommand
        {
            get => _moveProductCommand;
            set => SetProperty(ref _moveProductCommand, value);
        }

        public bool HasDistributionBoardTool => _marketFeatureService.HasDistributionBoard;

        /// <summary>
        /// Gets a value indicating whether is pre equipped.
        /// </summary>
        public bool IsPreequipped => _currentRailProductGroupModel != null && _currentRailProductGroupModel.IsPreequipped;

        /// <summary>
        /// True for any behaviour other than None. The next property is narrower, so a group with
        /// some other non-None behaviour counts as from the plan but stays editable.
        /// </summary>
        public bool IsFromZPlan => _currentRailProductGroupModel != null && _currentRailProductGroupModel.ZPlanBehaviourType != ZPlanBehaviourType.None;

        /// <summary>
        /// Locked only for PreEquip, MainBreaker and NotEditableNoCaliber; this blocks caliber and
        /// reference changes and deletion, but allows moving.
        /// </summary>
        public bool IsFromZPlanAndCanNotBeEdited => _currentRailProductGroupModel != null && (_currentRailProductGroupModel.ZPlanBehaviourType == ZPlanBehaviourType.PreEquip || _currentRailProductGroupModel.ZPlanBehaviourType == ZPlanBehaviourType.MainBreaker || _currentRailProductGroupModel.ZPlanBehaviourType == ZPlanBehaviourType.NotEditableNoCaliber); 

        /// <summary>
        /// False when no group is selected. It is true in every other case, except on split boards
        /// where the group is the main incoming device group or one of the main surge protection
        /// groups. For example, a Polish market group in the main incoming slot is locked, because
        /// no Polish clause appears in the market checks below.
        /// </summary>
        public bool IsReferenceEditable
        {
            get
            {
                if (_currentRailProductGroupModel != null)
                {
                    // Boards whose power supply and distribution tree are not split have no
                    // protected main groups, so every selected group is editable.
                    if (_marketFeatureService.IsPowerSupplyAndDistributionTreeSplitted)
                    {
                        // We check to see whether the current rail product group is the main incoming rotary switch product
                        // or main incoming switch
                        if (_currentRailProductGroupModel.RailProductGroup.Guid == _projectStateService.DistributionBoardNode.DistributionBoard.GuidMainIncomingDeviceGroup ||
                            (_projectStateService.DistributionBoardNode.DistributionBoard.GuidMainSurgeProtectionDeviceGroupArray?.Contains(_currentRailProductGroupModel.RailProductGroup.Guid) ?? false))
                        {
                            // Within the main device groups only the market's main incoming switch stays editable
                            return (_marketFeatureService.IsSwedishMarket && _currentRailProductGroupModel.Product.IsMainIncomingRotarySwitch) ||
                                   (_marketFeatureService.IsNetherlandsMarket && _currentRailProductGroupModel.Product.IsMainIncomingSwitch) ||
                                   (_marketFeatureService.IsSwissMarket && _currentRailProductGroupModel.Product.IsMainIncomingSwitch);
                        }
                    }

                    return true;
                }
                
                return false;
            }
        }

        /// <summary>
        /// Caliber editing follows exactly the same main-group rule as reference editing.
        /// </summary>
        public bool IsCaliberEditable => IsReferenceEditable;

        /// <summary>
        /// The null-conditional gives null != true, so this is true when nothing is selected; it is
        /// false only for busbar blanks.
        /// </summary>
        public bool IsMarkingEditable => _currentRailProductGroupModel?.Product.IsBusbarBlank != true;

        /// <summary>
        /// Falls back to an empty string so bindings never receive null; Caliber and
        /// ShortDescription do the same.
        /// </summary>
        public string Reference => _currentRailProductGroupModel?.Reference ?? string.Empty;

        public string ShortDescription => _currentRailProductGroupModel?.Product?.Label ?? string.Empty;

        public bool IsCommunicationBox => _currentProjectService.IsCommunicationBoxUsed;

        /// <summary>
        /// Evaluated on each read against the state service's current distribution board node; the
        /// two properties below work the same way.
        /// </summary>
        public bool IsVisionCabinetProduct => _projectBoardNodeService.CheckIsVisionBoard(_projectStateService.DistributionBoardNode);

        /// <summary>
        /// Gets a value indicating whether is consumer unit based project.
        /// </summary>
        public bool IsConsumerUnitBasedProject => _projectBoardNodeService.CheckIsConsumerUnit(_projectStateService.DistributionBoardNode);

        public bool IsMeterBoardProject => _projectBoardNodeService.CheckIsMeterBoardConfigurationCreated(_projectStateService.DistributionBoardNode);

        public string Caliber => _currentRailProductGroupModel?.CaliberWithUnit ?? string.Empty;

        public string ApplianceIconPath
        {
            // Yields the pictogram path only for single-outgoing products, or when the
            // multi-outgoing feature is off. Otherwise it yields null so the view shows no single
            // icon.
            get => _currentRailProductGroupModel?.Product is { } product && (!product.IsMultiOutgoing || !HasMultiOutgoingFeature) ? _currentRailProductGroupModel.Appliance?.PictogramFilePath : null;
            set
            {
                // Writes through to the appliance object, so the group must already have an
                // appliance when this guard passes.
                if (_currentRailProductGroupModel?.Product is { } product && (!product.IsMultiOutgoing || !HasMultiOutgoingFeature))
                {
                    _currentRailProductGroupModel.Appliance.PictogramFilePath = value;
                    RaisePropertyChanged(() => ApplianceIconPath);
                }
            }
        }

        public string Appliance
        {
            get
            {
                IProduct product = _currentRailProductGroupModel?.Product;
                if (product == null)
                {
                    return string.Empty;
                }

                // Multi-outgoing products show a count instead of one appliance, queried from the
                // composition repository on every read. For example, 3 outgoing nodes give "3 "
                // followed by the resource text.
                if (product.IsMultiOutgoing && HasMultiOutgoingFeature)
                {
                    int n = _compositionElectricalNodeRepository.GetOutgoingNodesCount(product.Id);
                    return $"{n} {AppResources.MultiOutgoingAppliances}";
                }
                
                return _currentRailProductGroupModel?.ApplianceText ?? string.Empty;
            }
            set
            {
                // Writes are ignored for multi-outgoing products, whose appliances are edited per
                // node in the multi-outgoing editor.
                if (_currentRailProductGroupModel?.Product is { } product && (!product.IsMultiOutgoing || !HasMultiOutgoingFeature))
                {
                    if (_currentRailProductGroupModel != null)
                    {
                        // A null value is stored as an empty string.
                        _currentRailProductGroupModel.ApplianceText = value ?? string.Empty;
                    }
                    RaisePropertyChanged(() => Appliance);
                }
            }
        }

        public string Location
        {
            get
            {
                IProduct product = _currentRailProductGroupModel?.Product;
                if (product == null)
                {
                    return string.Empty;
                }

                // Mirrors Appliance: multi-outgoing products show a node count with the locations
                // resource text.
                if (product.IsMultiOutgoing && HasMultiOutgoingFeature)
                {
                    int n = _compositionElectricalNodeRepository.GetOutgoingNodesCount(product.Id);
                    return $"{n} {AppResources.MultiOutgoingLocations}";
                }

                return _currentRailProductGroupModel?.Location ?? string.Empty;
            }
            set
            {
                // Same guard as the appliance setter; location writes for multi-outgoing products
                // are dropped here.
                if (_currentRailProductGroupModel?.Product is { } product && (!product.IsMultiOutgoing || !HasMultiOutgoingFeature))
                {
                    _currentRailProductGroupModel.Location = value;
                    RaisePropertyChanged(() => Location);
                }
            }
        }

        /// <summary>
        /// Concatenates sort and number; for example, sort "Q" and number 12 display as "Q12".
        /// </summary>
        public string Marking => _currentRailProductGroupModel != null ? _currentRailProductGroupModel.MarkingSort + _currentRailProductGroupModel.MarkingNumber : string.Empty;

        public int MarkingNumber
        {
            get => _currentRailProductGroupModel?.MarkingNumber ?? 0;
            // Requires a selected group. It also raises Marking, because the displayed marking is
            // composed from this value.
            set
            {
                _currentRailProductGroupModel.MarkingNumber = value;
                RaisePropertyChanged(() => MarkingNumber);
                RaisePropertyChanged(() => Marking);
            }
        }

        public string MarkingSort
        {
            get => _currentRailProductGroupModel?.MarkingSort ?? string.Empty;
            set
            {
                // Like MarkingNumber, it re-raises the composite Marking after storing the sort.
                _currentRailProductGroupModel.MarkingSort = value;
                RaisePropertyChanged(() => MarkingSort);
                RaisePropertyChanged(() => Marking);
            }
        }

        public ICommand ValidateCommand => _validateCommand ??= new MvxAsyncCommand(OnValidateAsync);

        /// <summary>
        /// True when no group is selected, when the caliber is null or zero, or when the behaviour
        /// is NotEditableNoCaliber. With no group the first test is already true, so the second
        /// operand is never evaluated.
        /// </summary>
        public bool IsCaliberNull => _currentRailProductGroupModel?.Caliber is null or 0m || _currentRailProductGroupModel.ZPlanBehaviourType == ZPlanBehaviourType.NotEditableNoCaliber;

        public bool HasMultiOutgoingFeature => _marketFeatureService.HasMultiOutgoingFeature;

        /// <summary>
        /// Gets a value indicating whether [can delete].
        /// </summary>
        public bool CanDelete => !IsPreequipped && !IsVisionCabinetProduct && !IsFromZPlanAndCanNotBeEdited;

        /// <summary>
        /// Three cases allow a move: a pre-equipped, pre-wired product in a configurable consumer
        /// unit; any product locked by the plan; and otherwise any product that is neither
        /// pre-equipped nor on a vision board.
        /// </summary>
        public bool CanMove
        {
            get
            {
                // The consumer unit product is looked up only when the board node carries a
                // product id for it; otherwise it stays null and the first case cannot match.
                var consumerUnitProduct =  _projectStateService.DistributionBoardNode.IdProductForConsumerUnit.HasValue ?
                    _consumerUnitProductRepository.FindByIdProduct(_projectStateService.DistributionBoardNode.IdProductForConsumerUnit.Value) : null;

                // Reads the group's product without a null check, so it relies on a group being
                // selected once the earlier conditions pass.
                if (IsConsumerUnitBasedProject && IsPreequipped && consumerUnitProduct != null && consumerUnitProduct.IsConfigurable &&
                    _currentRailProductGroupModel.Product.ElectricalBehavior == ProductElectricalBehaviorType.PreWired)
                {
                    return true;
                }

                if (IsFromZPlanAndCanNotBeEdited)
                {
                    return true;
                }

                return !IsPreequipped && !IsVisionCabinetProduct;
            }
        }
        
        /// <summary>
        /// Does the deferred product replacement queued by the caliber and reference commands once
        /// this view shows again. It exits early when the view is closed, when the panel is hidden,
        /// or when nothing is queued.
        /// </summary>
        public override async void ViewAppeared()
        {
            if (IsClosed)
            {
                return;
            }

            base.ViewAppeared();
            if (!_parentViewModel.IsProductPropertiesVisible)
            {
                return;
            }

            AnalyticsService.TrackEvent("ProductProperties", null);
            if (_parentViewModel.ProductToChange == null)
            {
                return;
            }

            // Loads the queued product by id. TryReplaceAsync reports whether it actually swapped
            // the product inside the current group.
            var productToPlace = await _productRepository.FindByIdAsync(_parentViewModel.ProductToChange.ProductId);
            var productChanged = await _productReplacementService.TryReplaceAsync(_currentProjectService.CurrentProjectModel, _currentRailProductGroupModel, productToPlace);
            if (productChanged)
            {
                // The group keeps its identity while its product changes, so each displayed value
                // is re-raised one by one.
                await RaisePropertyChanged(() => CurrentRailProductGroupModel);
                await RaisePropertyChanged(() => Reference);
                await RaisePropertyChanged(() => ShortDescription);
                await RaisePropertyChanged(() => Caliber);
                await RaisePropertyChanged(() => Appliance);
                await RaisePropertyChanged(() => ApplianceIconPath);
                await RaisePropertyChanged(() => Location);
                await RaisePropertyChanged(() => Marking);

                // The parent reselects the changed group and rebuilds the electrical tree so the
                // board reflects the new product.
                await _parentViewModel.SelectProductAsync(_currentRailProductGroupModel);
                _parentViewModel.RequestToRebuildElectricalTree();
            }

            // Cleared whether or not the replacement succeeded, so the same request is not tried
            // again on the next appearance; the early returns above leave it set.
            _parentViewModel.ProductToChange = null;
        }

        /// <summary>
        /// Unsubscribes from the previous group before switching, so changes on a group that is no
        /// longer selected stop reaching this view model; a null group is handled on both sides.
        /// </summary>
        public void RefreshProductModel()
        {
            if (_currentRailProductGroupModel != null)
            {
                _currentRailProductGroupModel.PropertyChanged -= RailProduct_PropertyChanged;
            }

            _currentRailProductGroupModel = _currentProjectService.CurrentRailProductGroup;
            if (_currentRailProductGroupModel != null)
            {
                _currentRailProductGroupModel.PropertyChanged += RailProduct_PropertyChanged;
            }

            // Re-evaluates every binding, because nearly all properties derive from the selected
            // group.
            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// All eight commands share the same CanExecute predicate; the base setup runs after these
        /// are assigned.
        /// </summary>
        protected override void SetupCommands()
        {
            ChangeCaliberCommand = new MvxAsyncCommand(ChangeCaliberAsync, CanExecute);
            DuplicateProductCommand = new MvxAsyncCommand(OnDuplicateAsync, CanExecute);
            DeleteProductCommand = new MvxAsyncCommand(OnDeleteAsync, CanExecute);
            MoveProductCommand = new MvxAsyncCommand(OnMoveAsync, CanExecute);
            ChangeReferenceCommand = new MvxAsyncCommand(ChangeReferenceAsync, CanExecute);
            ChangeLocationCommand = new MvxAsyncCommand(ChangeLocationAsync, CanExecute);
            ChangeApplianceCommand = new MvxAsyncCommand(ChangeApplianceAsync, CanExecute);
            ChangeMarkingCommand = new MvxAsyncCommand(ChangeMarkingAsync, CanExecute);

            base.SetupCommands();
        }

        /// <summary>
        /// The order matters: the special-treatment check runs while the group is still selected,
        /// then the product drawing is reloaded, then the parent's selection is cleared, and only
        /// then is the project saved and the panel hidden.
        /// </summary>
        protected async Task OnValidateAsync()
        {
            await CheckAndHandleProductsWithSpecialTreatmentAsync();

            if (_parentViewModel.CurrentRailProductGroup != null)
            {
                await _parentViewModel.CurrentRailProductGroup.LoadProductSvgAsync(true);
            }

            _parentViewModel.ProductToAdd = null;
            _parentViewModel.CurrentRailProductGroup = null;

            // Saves the project together with the current rail.
            await _projectService.SaveProjectAsync(_projectStateService.Project, _currentProjectService.CurrentRail);

            _parentViewModel.IsProductPropertiesVisible = false;
        }

        /// <summary>
        /// Only acts when a group, product, project and board exist and the board has a main
        /// incoming device type other than None.
        /// </summary>
        private async Task CheckAndHandleProductsWithSpecialTreatmentAsync()
        {
            if (_currentRailProductGroupModel == null)
            {
                return;
            }
            
            IProduct currentProduct = _currentRailProductGroupModel.Product;
            ProjectModel currentProject = _currentProjectService.CurrentProjectModel;
            if (currentProject == null || currentProduct == null)
            {
                return;
            }

            DistributionBoardModel distributionBoardModel = currentProject.DistributionBoard;
            if (distributionBoardModel == null || distributionBoardModel.MainIncomingDeviceType == MainIncomingDeviceType.None)
            {
                return;
            }
            
            // Continues only on split boards whose main incoming device is not a breaker, and only
            // for main switches, rotary switches, or any product in the Polish market.
            if (!_marketFeatureService.IsPowerSupplyAndDistributionTreeSplitted ||
                distributionBoardModel.MainIncomingDeviceType == MainIncomingDeviceType.MainIncomingBreaker ||
                !(currentProduct.IsMainIncomingSwitch || currentProduct.IsMainIncomingRotarySwitch || _marketFeatureService.IsPolishMarket))
            {
                return;
            }
            
            // Captured before the promotion below assigns a group guid, so the check reflects the
            // board as it was on entry.
            bool isBoardMissingTheRequiredSwitch = distributionBoardModel.GuidMainIncomingDeviceGroup == Guid.Empty;
            // In the Swedish market, a group already serving as the main incoming device makes the
            // board's power source follow its caliber.
            if (distributionBoardModel.GuidMainIncomingDeviceGroup == _currentRailProductGroupModel.RailProductGroup.Guid && _marketFeatureService.IsSwedishMarket)
            {
                await UpdateSwedishPowerSupplyAsync(_currentRailProductGroupModel.RailProductGroup);
            }

            // A board without a main incoming group adopts this product when it has the market's
            // switch type and is among the switches that fit the power source. The device and
            // group guid are recorded, and a main switch node is created in the tree.
            if (isBoardMissingTheRequiredSwitch && IsCorrectMainSwitchType(currentProduct))
            {
                var productsForPowerSource = await GetMainSwitchProductsForPowerSourceAsync(distributionBoardModel.PowerSource);
                if (productsForPowerSource.Any(p => p.Id == currentProduct.Id))
                {
                    distributionBoardModel.MainIncomingDevice = currentProduct;
                    distributionBoardModel.GuidMainIncomingDeviceGroup = _currentRailProductGroupModel.RailProductGroup.Guid;
                    
                    _distributionTreeService.MakeMainSwitchNode(currentProject.RootTreeNodeModel, _currentRailProductGroupModel);
                }
            }
                    
            // Polish boards without any main surge protection group can adopt a non-main-incoming
            // product as their surge protection device.
            if (distributionBoardModel.GuidMainSurgeProtectionDeviceGroupArray?.Any() != true && 
                !currentProduct.IsMainIncomingDevice && 
                _marketFeatureService.IsPolishMarket)
            {
                var boardWizardSettings = distributionBoardModel.WizardSettings.PolishSettings;
                // The expected surge protection product is chosen from the power network type and
                // the board's Polish wizard settings.
                ISurgeProtectionProduct surgeProtectionProduct = _lazySurgeProtectionProductRepository.Value.FindSurgeProtectionProduct(
                    distributionBoardModel.PowerSource.PowerNetworkType,
                    boardWizardSettings.PowerLineType,
                    boardWizardSettings.HasLightningProtectionSystem,
                    boardWizardSettings.HasT1BeforeSurgeProtectionDevice,
                    boardWizardSettings.IsEconomicSolutionPreferred);

                // Only the product the lookup expects is adopted. Quantity 1 takes this group
                // alone; quantity 2 needs a partner group; any other quantity changes nothing.
                if (surgeProtectionProduct?.IdProduct == currentProduct.Id)
                {
                    if (surgeProtectionProduct.Quantity == 1)
                    {
                        distributionBoardModel.SurgeProtectionProduct = surgeProtectionProduct;
                        distributionBoardModel.GuidMainSurgeProtectionDeviceGroupArray = new[] { _currentRailProductGroupModel.RailProductGroup.Guid };
                        
                        _distributionTreeService.MakeSurgeProtectionNodes(currentProject, _currentRailProductGroupModel, null);
                    }
                    else if (surgeProtectionProduct.Quantity == 2)
                    {
                        RailProductGroupModel otherProduct = null;
                        // The parent is cast to DistributionBoardMainViewModel to search for a
                        // second equivalent group. When none is found, the board stays without a
                        // main surge protection group.
                        otherProduct = (_parentViewModel as DistributionBoardMainViewModel).SearchForAnotherEquivalentSurgeProtectionProduct(_currentRailProductGroupModel, distributionBoardModel);
                        if (otherProduct != null)
                        {
                            distributionBoardModel.SurgeProtectionProduct = surgeProtectionProduct;
                            distributionBoardModel.GuidMainSurgeProtectionDeviceGroupArray = new[]
                            {
                                _currentRailProductGroupModel.RailProductGroup.Guid,
                                otherProduct.RailProductGroup.Guid
                            };
                                        
                            _distributionTreeService.MakeSurgeProtectionNodes(currentProject, _currentRailProductGroupModel, otherProduct);
                        }
                    }
                }
            }     
        }

        /// <summary>
        /// Picks the power source with the same source type and network type whose nominal current
        /// equals the switch caliber. For example, a 63 caliber switch selects the matching source
        /// with nominal current 63.
        /// </summary>
        private async Task UpdateSwedishPowerSupplyAsync(IRailProductGroup railProductGroup)
        {
            IPowerSourceRepository powerSourceRepository = _lazyPowerSourceRepository.Value;
            // Takes the caliber of the first rail product, so the group needs at least one product
            // with a caliber value.
            var newCaliber = railProductGroup.RailProducts[0].Product.Caliber.Value;
            var currentPowerSource = _currentProjectService.CurrentBoard.PowerSource;
            var newMainSwitchPowerSource = (await powerSourceRepository.GetAllAsync()).FirstOrDefault(powerSource =>
                powerSource.PowerSourceType == currentPowerSource.PowerSourceType
                && powerSource.PowerNetworkType == currentPowerSource.PowerNetworkType
                && powerSource.NominalCurrent == newCaliber);
            // When no power source matches, the board keeps its current power source and only a
            // log entry is written.
            if (newMainSwitchPowerSource == null)
            {
                Logger.AddLog("Product Properties ViewModel", "Could not find a proper Power Source for specified RotarySwitch.", true);
                return;
            }
            else
            {
                _currentProjectService.CurrentBoard.PowerSource = newMainSwitchPowerSource;
            }
        }

        /// <summary>
        /// The Polish, Dutch and Swiss markets expect a main incoming switch, and the Swedish
        /// market a rotary switch. Any other market logs and returns false, so no product qualifies
        /// there.
        /// </summary>
        private bool IsCorrectMainSwitchType(IProduct currentProduct)
        {
            if (_marketFeatureService.IsPolishMarket || _marketFeatureService.IsNetherlandsMarket || _marketFeatureService.IsSwissMarket)
            {
                return currentProduct.IsMainIncomingSwitch;
            }
            else if (_marketFeatureService.IsSwedishMarket)
            {
                return currentProduct.IsMainIncomingRotarySwitch;
            }

            Logger.AddLog("Invalid market for main switch", "Trying to search for a main switch for a country that is not expected to have main switch with special treatment, as there is the case of Poland, Sweden or Netherlands.", true);
            return false;
        }

        /// <summary>
        /// Keeps the incoming devices that are not breakers, have the market's switch type and have
        /// the pole count derived from the network type. Their caliber must also equal the source's
        /// nominal current, except in the Dutch and Swiss markets, where any caliber passes.
        /// </summary>
        private async Task<List<IProduct>> GetMainSwitchProductsForPowerSourceAsync(IPowerSource powerSource)
        {
            var nominalCurrent = powerSource.NominalCurrent;
            var isSwedishMarket = _marketFeatureService.IsSwedishMarket;
            int numberOfPolesForNetworkType = powerSource.PowerNetworkType.NumberOfProtectedPolesInMainIncomingDevice(isSwedishMarket);

            bool isNominalCurrentMatchSkipped = _marketFeatureService.IsNetherlandsMarket || _marketFeatureService.IsSwissMarket;

            return (await _productRepository.GetAllIncomingDevicesAsync()).Where(product => !product.IsMainIncomingBreaker &&
                                                                                      IsCorrectMainSwitchType(product) &&
                                                                                      product.NumberPole == numberOfPolesForNetworkType && 
                                                                                      (isNominalCurrentMatchSkipped || product.Caliber == nominalCurrent)).ToList();
        }

        /// <summary>
        /// Duplication is handled entirely by the parent.
        /// </summary>
        private async Task OnDuplicateAsync()
        {
            await _parentViewModel.DoDuplicateProductAsync();
        }

        /// <summary>
        /// The panel is hidden before the parent starts the move, so the move happens on the board
        /// view.
        /// </summary>
        private async Task OnMoveAsync()
        {
            _parentViewModel.IsProductPropertiesVisible = false;
            await _parentViewModel.DoMoveProductAsync(CurrentRailProductGroupModel);
        }

        /// <summary>
        /// Removes the selected group, then clears the parent's selection, saves, and validates the
        /// rules again.
        /// </summary>
        private async Task OnDeleteAsync()
        {
            AnalyticsService.TrackEvent("ProductProperties", new Dictionary<string, string>()
            {
                { "Delete",  string.Empty}
            });

            // On split boards the parent may ask to replace a mandatory product first; a false
            // answer cancels the deletion before anything is removed.
            if (_marketFeatureService.IsPowerSupplyAndDistributionTreeSplitted)
            {
                if (!await _parentViewModel.AskAndReplaceMandatoryProductsAsync(CurrentRailProductGroupModel))
                {
                    return;
                }
            }

            // Removal updates the infringed rules except when a communication box is in use.
            var updateInfringedRules = !IsCommunicationBox;
            // A busbar blank in a consumer unit is replaced in place by empty-space groups, one
            // per half module, each 8.75 further along the rail. For example, 1.5 modules give 3
            // spaces at P, P+8.75 and P+17.5. Math.Round rounds midpoints to even, so 1.25 modules
            // give 2.
            if (IsConsumerUnitBasedProject && CurrentRailProductGroupModel.Product.IsBusbarBlank)
            {
                var numberDoubleModuleModel = (int)Math.Round(_currentRailProductGroupModel.NumberModule * 2);
                var distributionRailModel = _currentRailProductGroupModel.DistributionRailModel;
                var productGroupsOnRailModel = distributionRailModel.RailProductsGroups;
                var productGroupOnRailIndex = productGroupsOnRailModel.IndexOf(CurrentRailProductGroupModel);

                productGroupsOnRailModel.RemoveProductAt(productGroupOnRailIndex);

                // Inserting at the same index in descending order pushes earlier inserts to the
                // right, so the spaces end up in ascending position order.
                for (int i = numberDoubleModuleModel - 1; i >= 0; i--)
                {
                    var emptySpaceGroup = distributionRailModel.CreateEmptySpaceGroupModel();
                    emptySpaceGroup.RailPosition = _currentRailProductGroupModel.RailPosition + i * 8.75M ;
                    productGroupsOnRailModel.InsertProduct(productGroupOnRailIndex, emptySpaceGroup);
                }
            }
            else
            {
                // Any other product is removed through the project service, which also receives
                // the infringed-rules flag.
                _currentProjectService.RemoveRailProductGroup(CurrentRailProductGroupModel, updateInfringedRules);
            }

            // The group is disposed only after removal. The parent's selection, rail position and
            // pending product are then cleared, so the parent no longer points at the disposed
            // group.
            CurrentRailProductGroupModel.Dispose();
            _parentViewModel.CurrentRailProductGroup = null;
            _parentViewModel.CurrentRailPosition = 0;
            _parentViewModel.ProductToAdd = null;

            // The tree is rebuilt and the project saved before the real-time rules are validated
            // and the infringed rules are refreshed.
            _parentViewModel.RequestToRebuildElectricalTree();
            await _projectService.SaveProjectAsync(_projectStateService.Project, _currentProjectService.CurrentRail);
            _projectBoardNodeService.ValidateRealTimeRules(_projectStateService.DistributionBoardNode);
            _currentProjectService.SetInfringedRules();
            _parentViewModel.IsProductPropertiesVisible = false;
        }

        /// <summary>
        /// Does nothing for non-editable, vision-board or plan-locked groups. Pre-equipped products
        /// are refused silently on consumer units and with an alert elsewhere.
        /// </summary>
        private async Task ChangeCaliberAsync()
        {
            if (!IsCaliberEditable || IsVisionCabinetProduct|| IsFromZPlanAndCanNotBeEdited)
            {
                return;
            }

            if (IsPreequipped)
            {
                if (IsConsumerUnitBasedProject)
                {
                    return;
                }

                await UserDialogs.AlertAsync(AppResources.ProductPropertiesScreenPreEquippedProductMessage);
                return;
            }

            // Registers the group with the navigation parameter service; the returned id is not
            // used here.
            _navigationParameterService.AddParameter(_currentRailProductGroupModel);

            IEnumerable<IProduct> availableProducts = await _productRepository.GetListToCaliberPickingAsync(_currentRailProductGroupModel.Product);
            // Rotary switches are limited to calibers that match a power source on the same
            // network type. For example, if those sources offer 40 and 63, a 50 caliber switch is
            // dropped.
            if (_currentRailProductGroupModel.Product.IsMainIncomingRotarySwitch)
            {
                IPowerSource powerSource = _currentProjectService.CurrentBoard.PowerSource;
                IEnumerable<IPowerSource> sameNetworkType = (await _powerSourceRepository.GetAllAsync()).Where(ps => ps.PowerNetworkType == powerSource.PowerNetworkType);
                availableProducts = availableProducts.Where(p => sameNetworkType.Any(ps => ps.NominalCurrent == p.Caliber));
            }

            var availableProductsListPickerValues = new List<ListPickerValueModel>();

            // Each picker row carries the product id as its value and the caliber with unit as its
            // label. Rows whose caliber equals the current one are preselected.
            foreach (var availableProduct in availableProducts)
            {
                availableProductsListPickerValues.Add(new ListPickerValueModel
                {
                    Value = availableProduct.Id,
                    Label = availableProduct.CaliberWithUnit,
                    IsSelected = availableProduct.Caliber == _currentRailProductGroupModel.Caliber,
                    IsPickerValueWithCheckBox = false,
                });
            }

            ListPickerResult result = await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(
                new ListPickerParameter
                {
                    AvailableValues = availableProductsListPickerValues,
                    Title = AppResources.ProductPropertiesScreenLabelCaliber
                });

            // A null result means the picker was cancelled, and picking the current product
            // changes nothing.
            if (result != null)
            {
                if (result.Value != _currentRailProductGroupModel.Product.Id)
                {
                    var productToAdd = new AddProduct
                    {
                        ProductId = result.Value
                    };

                    // The swap is deferred: ProductToChange is stored so that ViewAppeared does
                    // the replacement once this view shows again after the picker.
                    _parentViewModel.RequestToRebuildElectricalTree();
                    _parentViewModel.ProductToChange = productToAdd;

                    _messenger.Publish(new RailProductGroupModificationMessage(_currentRailProductGroupModel)
                    {
                        RailProductGroupGuid = _currentRailProductGroupModel.RailProductGroup.Guid
                    });
                }
            }
        }

        /// <summary>
        /// Opens the multi-outgoing or single appliance editor. The parameter carries the
        /// registered group id and the parent.
        /// </summary>
        private async Task ChangeApplianceAsync()
        {
            Guid id = _navigationParameterService.AddParameter(_currentRailProductGroupModel);
            var parameter = new RailProductGroupModelParameter
            {
                Id = id,
                DistributionViewModel = _parentViewModel
            };
            
            var isMultiOutgoingProduct = _currentRailProductGroupModel.Product is { IsMultiOutgoing: true } && HasMultiOutgoingFeature;
            ChangeAppliance result;
            if (isMultiOutgoingProduct)
            {
                result = await NavigationService.Navigate<EditMultiOutgoingApplianceViewModel, RailProductGroupModelParameter, ChangeAppliance>(parameter);
            }
            else
            {
                result = await NavigationService.Navigate<EditApplianceViewModel, RailProductGroupModelParameter, ChangeAppliance>(parameter);
            }

            // Results from the multi-outgoing editor are not applied here; only single-outgoing
            // results update the group.
            if (result != null && !isMultiOutgoingProduct)
            {
                // The appliance is reloaded only when none is set or the picked id differs; the
                // icon is then set from its pictogram file name.
                if (_currentRailProductGroupModel.Appliance == null || result.ApplianceId != _currentRailProductGroupModel.Appliance.Id)
                {
                    IAppliance appliance = await _applianceRepository.FindByIdAsync(result.ApplianceId);
                    _currentRailProductGroupModel.Appliance = appliance;
                    _currentRailProductGroupModel.SetApplianceIcon(appliance?.PictogramFileName);
                    await RaisePropertyChanged(() => ApplianceIconPath);
                }

                _parentViewModel.RequestToRebuildElectricalTree();
                _messenger.Publish(new RailProductGroupModificationMessage(_currentRailProductGroupModel)
                {
                    RailProductGroupGuid = _currentRailProductGroupModel.RailProductGroup.Guid
                });

                // Assigned through the property so the text is stored and the Appliance binding is
                // raised.
                Appliance = result.ApplianceText;

                // Saves without a rail argument, then validates the rules and refreshes the
                // infringed rules, as the location command also does.
                await _projectService.SaveProjectAsync(_projectStateService.Project);
                _projectBoardNodeService.ValidateRealTimeRules(_projectStateService.DistributionBoardNode);
                _currentProjectService.SetInfringedRules();
            }
        }

        private async Task ChangeLocationAsync()
        {
            Guid id = _navigationParameterService.AddParameter(_currentRailProductGroupModel);

            var parameter = new RailProductGroupModelParameter
            {
                Id = id,
                DistributionViewModel = _parentViewModel
            };

            ChangeLocation result;

            if (_currentRailProductGroupModel.Product is { IsMultiOutgoing: true } && HasMultiOutgoingFeature)
            {
                result = await NavigationService.Navigate<EditMultiOutgoingLocationViewModel, RailProductGroupModelParameter, ChangeLocation>(parameter);
            }
            else
            {
                result = await NavigationService.Navigate<EditLocationViewModel, RailProductGroupModelParameter, ChangeLocation>(parameter);
            }

            // A null location means cancelled; an empty string still counts as a change.
            if (result?.Location != null)
            {
                _parentViewModel.RequestToRebuildElectricalTree();
                _messenger.Publish(new RailProductGroupModificationMessage(_currentRailProductGroupModel)
                {
                    RailProductGroupGuid = _currentRailProductGroupModel.RailProductGroup.Guid
                });

                // The model is written directly and then through the property. For multi-outgoing
                // products the property setter skips, but the direct write has already stored the
                // value.
                _currentRailProductGroupModel.Location = result.Location;
                Location = result.Location;

                await _projectService.SaveProjectAsync(_projectStateService.Project);
                _projectBoardNodeService.ValidateRealTimeRules(_projectStateService.DistributionBoardNode);
                _currentProjectService.SetInfringedRules();
            }
        }

        private async Task ChangeMarkingAsync()
        {
            Guid id = _navigationParameterService.AddParameter(_currentRailProductGroupModel);
            var parameter = new RailProductGroupModelParameter
            {
                Id = id
            };

            ChangeMarking result = await NavigationService.Navigate<MarkingOptionsViewModel, RailProductGroupModelParameter, ChangeMarking>(parameter);
            // A null or empty marking means no change was made.
            if (!string.IsNullOrEmpty(result?.Marking))
            {
                _parentViewModel.RequestToRebuildElectricalTree();
                _messenger.Publish(new RailProductGroupModificationMessage(_currentRailProductGroupModel)
                {
                    RailProductGroupGuid = _currentRailProductGroupModel.RailProductGroup.Guid
                });

                // Both parts go to the model first. The MarkingSort setter then re-raises
                // MarkingSort and Marking; this path saves without revalidating the rules.
                _currentRailProductGroupModel.MarkingSort = result.Sort;
                _currentRailProductGroupModel.MarkingNumber = result.Number;
                MarkingSort = result.Sort;

                await _projectService.SaveProjectAsync(_projectStateService.Project);
            }
        }

        private async Task ChangeReferenceAsync()
        {
            // Uses the same gating as the caliber command, including the silent refusal for
            // pre-equipped products on consumer units.
            if (!IsReferenceEditable || IsVisionCabinetProduct || IsFromZPlanAndCanNotBeEdited)
            {
                return;
            }

            if (IsPreequipped)
            {
                if (IsConsumerUnitBasedProject)
                {
                    return;
                }

                await UserDialogs.AlertAsync(AppResources.ProductPropertiesScreenPreEquippedProductMessage);
                return;
            }

            // Changing the product is restricted when this group is the board's main incoming
            // device group. Communication box projects open the guide on cabinet products.
            var isChangingProductRestricted = _currentProjectService.CurrentProjectModel.DistributionBoard.GuidMainIncomingDeviceGroup == _currentRailProductGroupModel.RailProductGroup.Guid;
            var productsGuideParameter = new ProductsGuideParameter
            {
                ProductType = IsCommunicationBox ? ProductGuideNodeType.ComCabinetProduct : ProductGuideNodeType.StandardProduct,
                ProductToOpen = _currentRailProductGroupModel.Product,
                IsChangingProductRestricted = isChangingProductRestricted
            };

            AddProduct result = await NavigationService.Navigate<ProductsGuideViewModel, ProductsGuideParameter, AddProduct>(productsGuideParameter);
            // As with caliber changes, the chosen product is queued as ProductToChange for
            // ViewAppeared, and the parent's current group is set back to this group.
            if (result != null)
            {
                _parentViewModel.RequestToRebuildElectricalTree();
                _parentViewModel.ProductToChange = result;

                _messenger.Publish(new RailProductGroupModificationMessage(_currentRailProductGroupModel)
                {
                    RailProductGroupGuid = _currentRailProductGroupModel.RailProductGroup.Guid
                });

                _parentViewModel.CurrentRailProductGroup = _currentRailProductGroupModel;
            }
        }

        /// <summary>
        /// Forwards each property name raised by the group model unchanged, so any binding with the
        /// same name here is refreshed.
        /// </summary>
        private void RailProduct_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.RaisePropertyChanged(e.PropertyName);
        }
    }
}
