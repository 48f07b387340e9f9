/*
 * Shows and edits the options of one wiring-accessory plate in a project inventory, then saves the
 * project. Prepare pulls the edited PlateFunctionItem from the navigation parameter service and
 * loads its plate function, range, textures and layout into fields and bound properties.
 * LoadItemsAsync turns that state into the Items list: a header, plate info, orientation and
 * center-distance choices, mounting and product type radios, and option switches. Each selection
 * handler changes the state, sometimes swaps the current plate function, and calls LoadItemsAsync
 * again to rebuild the list. OnValidateAsync writes the choices back into PlateFunctionItem,
 * applies textures, saves the project and closes the screen.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using DataLayer.Portable.Catalog;
using RenroFen.Extensions;
using MvvmCross.Logging;
using RenroFen.Parameters;
using System.Windows.Input;
using MvvmCross.Commands;
using DataLayer.Storage.Installation.WiringAccessoriesItems;
using DataLayer.Portable.Installation.WiringAccessories;
using Message.Portable.Resources;
using RenroFen.Results;
using RenroFen.Services;
using Acr.UserDialogs;
using RenroFen.ViewModels.Items;
using System.Collections.Generic;
using RenroFen.Parameters;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Infrastructure;

namespace RenroFen.ViewModels.Projects.WiringAccessories
{
	/// <summary>
	/// Receives a PlateOptionsParameter and returns an EmptyResult, so callers get no data back;
	/// every outcome lives in the PlateFunctionItem and the saved project.
	/// </summary>
	public class InventoryPlateOptionsViewModel : BaseNavigationViewModel<PlateOptionsParameter, EmptyResult>
	{
        readonly IProjectService _projectService;
        readonly IProjectStateService _projectStateService;
		readonly IPlateFunctionRepository _plateFunctionRepository;
		readonly ITextureRepository _textureRepository;
        readonly IWiringAccessoriesRangeRepository _wiringAccessoriesRangeRepository;
        readonly IPlateRangeRepository _plateRangeRepository;
		readonly IPlateRangeProductRepository _plateRangeProductRepository;
        readonly ILocalImageService _localImageService;
        readonly INavigationParameterService _navigationParameterService;
        readonly IProductRepository _productRepository;
        readonly IWiringAccessoriesService _wiringAccessoriesService;
        readonly IProjectStructureTreeService _projectStructureTreeService;
        readonly IMechanismFunctionRepository _mechanismFunctionRepository;
        readonly IUserDialogs _userDialogs;
        /// <summary>
        /// Bound list of heterogeneous row view models; it is never appended to in place but
        /// replaced wholesale on the main thread at the end of each LoadItemsAsync.
        /// </summary>
        readonly MvxObservableCollection<MvxNotifyPropertyChanged> _items = new MvxObservableCollection<MvxNotifyPropertyChanged>();

        /// <summary>
        /// Assigned in SetupCommands rather than in the constructor.
        /// </summary>
        ICommand _validateCommand;

        ICommand _itemSelectedCommand;

        /// <summary>
        /// The plate function currently chosen for the item; orientation, center distance and
        /// multiple-mechanism changes replace it, and most lookups in LoadItemsAsync key on its Id
        /// and Capacity.
        /// </summary>
        IPlateFunction _plateFunction;

        string _wiringAccessoryRangeLabel;

        string _textureNamesCombination;

        string _plateImagePath;

        string _rockerImagePath;

        /// <summary>
        /// Null when the current plate function has no center distance, which also hides the
        /// center-distance section in LoadItemsAsync.
        /// </summary>
        double? _centerDistance;

        PlateOrientationType _plateOrientation;

        PlateLayoutType _plateLayout;

        WiringAccessoriesProductType _productType;

        MountingType _mountingType;

        int _plateTextureId;

        int _rockerTextureId;

        /// <summary>
        /// Candidate pool for orientation and center-distance searches; it holds the plate
        /// functions sharing the current capacity and is reloaded whenever the capacity can change.
        /// </summary>
        IEnumerable<IPlateFunction> _plateFunctionsInSameCapacity;

        /// <summary>
        /// The three switch rows are created once and reused across rebuilds, so a toggle made by
        /// the user survives each LoadItemsAsync call.
        /// </summary>
        GenericSwitchItemViewModel _clawSwitchItem;

        BacklightItemViewModel _backlightSwitchItem;

        GenericSwitchItemViewModel _multipleMechanismSwitchItem;

        IWiringAccessoriesRange _wiringAccessoriesRange;

        /// <summary>
        /// Kept from Prepare so LoadParameterData can read the id of the PlateFunctionItem to
        /// fetch.
        /// </summary>
        PlateOptionsParameter _plateOptionsParameter;

        /// <summary>
        /// Computed once in LoadParameterData and not refreshed by later selections.
        /// </summary>
        bool _hasClawOption;

        bool _hasMultipleMechanismOption;

		/// <summary>
		/// Gets its services through dependency injection; userDialogs goes both to the base class
		/// and to a field used for the validation alert.
		/// </summary>
		public InventoryPlateOptionsViewModel(IMvxLogProvider logProvider,
			IProjectService projectService,
			IProjectStateService projectStateService,
			IPlateFunctionRepository plateFunctionRepository,
			IWiringAccessoriesRangeRepository wiringAccessoriesRangeRepository,
			ITextureRepository textureRepository,
			IPlateRangeRepository plateRangeRepository,
			IPlateRangeProductRepository plateRangeProductRepository,
			ILocalImageService localImageService,
			INavigationParameterService navigationParameterService,
			IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IProductRepository productRepository,
            IAnalyticsService analyticsService,
            IMechanismFunctionRepository mechanismFunctionRepository,
            IWiringAccessoriesService wiringAccessoriesService,
            IProjectStructureTreeService projectStructureTreeService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
		{
			_projectService = projectService;
			_projectStateService = projectStateService;
            _plateFunctionRepository = plateFunctionRepository;
            _wiringAccessoriesRangeRepository = wiringAccessoriesRangeRepository;
            _textureRepository = textureRepository;
			_plateRangeRepository = plateRangeRepository;
			_plateRangeProductRepository = plateRangeProductRepository;
			_localImageService = localImageService;
			_navigationParameterService = navigationParameterService;
            _productRepository = productRepository;
            _wiringAccessoriesService = wiringAccessoriesService;
            _projectStructureTreeService = projectStructureTreeService;
            _mechanismFunctionRepository = mechanismFunctionRepository;
            _userDialogs = userDialogs;
		}

        public MvxObservableCollection<MvxNotifyPropertyChanged> Items => _items;

		public ICommand SelectionChangedCommand
        {
            get => _itemSelectedCommand;
            set => SetProperty(ref _itemSelectedCommand, value);
        }

        public ICommand ValidateCommand
        {
            get => _validateCommand;
            set => SetProperty(ref _validateCommand, value);
        }

        public string WiringAccessoryRangeLabel
        {
            get => _wiringAccessoryRangeLabel;
            set => SetProperty(ref _wiringAccessoryRangeLabel, value);
        }

        public string PlateImagePath
        {
            get => _plateImagePath;
            set => SetProperty(ref _plateImagePath, value);
        }

        public string RockerImagePath
        {
            get => _rockerImagePath;
            set => SetProperty(ref _rockerImagePath, value);
        }

        public string TextureNamesCombination
        {
            get => _textureNamesCombination;
            set => SetProperty(ref _textureNamesCombination, value);
        }

        public double? CenterDistance
        {
            get => _centerDistance;
            set => SetProperty(ref _centerDistance, value);
        }

        public PlateOrientationType PlateOrientation
        {
            get => _plateOrientation;
            set => SetProperty(ref _plateOrientation, value);
        }

        public PlateLayoutType PlateLayout
        {
            get => _plateLayout;
            set => SetProperty(ref _plateLayout, value);
        }

        public int PlateTextureId
        {
            get => _plateTextureId;
            set => SetProperty(ref _plateTextureId, value);
        }

        public int RockerTextureId
        {
            get => _rockerTextureId;
            set => SetProperty(ref _rockerTextureId, value);
        }

        /// <summary>
        /// Plain auto-property without change notification; the handlers mutate this object in
        /// place (plate function id, associations, claw and backlight flags), and it is the object
        /// that gets saved.
        /// </summary>
        public PlateFunctionItem PlateFunctionItem { get; set; }

        public WiringAccessoriesProductType ProductType
        {
            get => _productType;
            set => SetProperty(ref _productType, value);
        }

        public MountingType MountingType
        {
            get => _mountingType;
            set => SetProperty(ref _mountingType, value);
        }

        /// <summary>
        /// MvvmCross calls Prepare before Initialize, so all fields LoadItemsAsync depends on are
        /// filled here first.
        /// </summary>
        public override void Prepare(PlateOptionsParameter parameter)
        {
            _plateOptionsParameter = parameter;
            LoadParameterData();
        }

        public override Task Initialize()
        {
            // Starts building the list on a thread-pool thread without awaiting it, so Initialize
            // returns immediately and the items appear once LoadItemsAsync posts them to the main
            // thread.
            _ = Task.Run(async () =>
            {
                await LoadItemsAsync()
                    .ConfigureAwait(false);
            });

            return base.Initialize();
        }

        public override void ViewAppeared()
        {
            // Skips analytics tracking when the view model has already been closed.
            if (IsClosed)
            {
                return;
            }

            base.ViewAppeared();

            AnalyticsService.TrackEvent("PlateDetails");
        }

        protected override void SetupCommands()
        {
            // Both commands share the base CanExecute check; the selection command dispatches on
            // the runtime type of the tapped row.
            SelectionChangedCommand = new MvxAsyncCommand<MvxNotifyPropertyChanged>(OnItemSelectedAsync, CanExecute);
            ValidateCommand = new MvxAsyncCommand(OnValidateAsync, CanExecute);

            base.SetupCommands();
        }

        /// <summary>
        /// Rebuilds the full row list from current state in a fixed order: header, plate info,
        /// directions, center distances, mounting type, product type, then option switches.
        /// Sections appear only when their condition holds, so for a plate of capacity 2 the
        /// direction and center-distance sections are skipped entirely.
        /// </summary>
        async Task LoadItemsAsync()
        {
            // Plate functions of the item's range, used below to decide whether "by module" layout
            // exists and whether several center distances exist.
            var allPlateFunctionsForRange = _plateRangeRepository.GetPlateFunctionsForRange(PlateFunctionItem.IdWiringAccessoriesRange);

            var newItems = new List<MvxNotifyPropertyChanged>
            {
                new GenericImageDetailsItemViewModel
                {
                    FirstLabel = WiringAccessoryRangeLabel,
                    SecondLabel = TextureNamesCombination,
                    FirstImageFilePath = PlateImagePath,
                    SecondImageFilePath = RockerImagePath
                }
            };

            // The plate info row is kept in a local so the multiple-mechanism block further down
            // can set its AreMultipleMechanismsUsed flag.
            var plateInfoItem = new PlateInfoDetailsItemViewModel(_localImageService)
            {
                PlateRange = _plateRangeRepository.GetPlateRangeByPlateFunctionAndRange(_plateFunction.Id, _wiringAccessoriesRange.Id)
            };

            newItems.Add(plateInfoItem);

            // Orientation choices only exist above two gangs: a capacity of 3 shows them,
            // capacities of 1 or 2 do not.
            if (_plateFunction.Capacity > 2)
            {
                // When any plate function of the range uses a module layout, the horizontal choice
                // is split into "by gang" and "by module" rows; otherwise a single plain
                // horizontal row is shown.
                var isHorizontalByModuleAvailable = allPlateFunctionsForRange
                    .Any(plateFunction => plateFunction.PlateLayoutType is PlateLayoutType.Module);

                newItems.Add(new GenericSectionItemViewModel
                {
                    Title = AppResources.PlateOptionsDirections
                });

                // The vertical row passes the default layout because
                // GetPlateFunctionForPlateOptions ignores layout for vertical plates, so any
                // layout value gives the same answer.
                newItems.Add(new PlateDirectionItemViewModel
                {
                    DirectionLabel = AppResources.PlateOptionsVertical,
                    PlateOrientation = PlateOrientationType.Vertical,
                    IsSelected = PlateOrientation == PlateOrientationType.Vertical,
                    IsEnabled = ExistsPlateFunctionForPlateOptions(PlateTextureId,
                                                                   default(PlateLayoutType),
                                                                   PlateOrientationType.Vertical,
                                                                   CenterDistance)
                });

                // Each row is enabled only if a plate function exists with that orientation and
                // layout, the current center distance, and products in the current plate texture.
                newItems.Add(new PlateDirectionItemViewModel
                {
                    DirectionLabel = isHorizontalByModuleAvailable
                                     ? AppResources.PlateOptionsHorizontalByGang
                                     : AppResources.PlateOptionsHorizontal,
                    PlateOrientation = PlateOrientationType.Horizontal,
                    PlateLayout = PlateLayoutType.Gang,
                    IsSelected = PlateOrientation == PlateOrientationType.Horizontal
                    && PlateLayout == PlateLayoutType.Gang,
                    IsEnabled = ExistsPlateFunctionForPlateOptions(PlateTextureId,
                                                                   PlateLayoutType.Gang,
                                                                   PlateOrientationType.Horizontal,
                                                                   CenterDistance)
                });

                if (isHorizontalByModuleAvailable)
                {
                    newItems.Add(new PlateDirectionItemViewModel
                    {
                        DirectionLabel = AppResources.PlateOptionsHorizontalByModule,
                        PlateOrientation = PlateOrientationType.Horizontal,
                        PlateLayout = PlateLayoutType.Module,
                        IsSelected = PlateOrientation == PlateOrientationType.Horizontal
                        && PlateLayout == PlateLayoutType.Module,
                        IsEnabled = ExistsPlateFunctionForPlateOptions(PlateTextureId,
                                                                       PlateLayoutType.Module,
                                                                       PlateOrientationType.Horizontal,
                                                                       CenterDistance)
                    });
                }
            }

            // True only when the range has at least two different non-null center distances; for
            // example 71, 71, 80 and null give {71, 80}, a count of 2, while 71, 71 and null give
            // a count of 1.
            var hasCenterDistance = allPlateFunctionsForRange
                .Where(plateFunction => plateFunction.CenterDistance.HasValue)
                .Select(plateFunction => plateFunction.CenterDistance.Value)
                .Distinct()
                .Count() > 1;

            // Center distances are offered only for plates above two gangs, in ranges with several
            // distances, and when the current plate function itself has a distance.
            if (_plateFunction.Capacity > 2 && hasCenterDistance && CenterDistance != null)
            {
                newItems.Add(new GenericSectionItemViewModel
                {
                    Title = AppResources.PlateOptionsCenterDistances
                });

                // This list draws distances from every plate function in the repository, not only
                // the range; each row's IsEnabled then filters down to distances that really have
                // a matching plate function and product.
                var allPlateFunctions = await _plateFunctionRepository.GetAllAsync();

                // Ascending distinct values; a distance of 71 becomes the row labelled "71 mm".
                var centerDistances = allPlateFunctions
                    .Where(plateFunction => plateFunction.CenterDistance != null)
                    .Select(plateFunction => plateFunction.CenterDistance.Value)
                    .OrderBy(centerDistance => centerDistance)
                    .Distinct();

                newItems.AddRange(centerDistances.Select(centerDistance => new PlateCenterDistanceItemViewModel
                {
                    Label = $"{centerDistance} mm",
                    CenterDistance = centerDistance,
                    IsSelected = CenterDistance == centerDistance,
                    IsEnabled = ExistsPlateFunctionForPlateOptions(PlateTextureId,
                                                                   PlateLayout,
                                                                   PlateOrientation,
                                                                   centerDistance)
                }));
            }

            // HasFlag with a combined value is true only when both bits are set, so a range
            // offering only Running mounting shows no mounting-type section.
            if (_wiringAccessoriesRange.AvailableMountingTypes.HasFlag(MountingType.Running | MountingType.Flush))
            {
                // Snapshot of the bound property so both radio rows compare against the same
                // value.
                var mountingType = MountingType;

                newItems.Add(new GenericSectionItemViewModel
                {
                    Title = AppResources.RockerMaterialModificationScreenMountingType
                });
                newItems.Add(new GenericRadioItemViewModel<MountingType>
                {
                    Tag = MountingType.Running,
                    IsSelected = mountingType == MountingType.Running,
                    Label = MountingType.Running.ToText()
                });
                newItems.Add(new GenericRadioItemViewModel<MountingType>
                {
                    Tag = MountingType.Flush,
                    IsSelected = mountingType == MountingType.Flush,
                    Label = MountingType.Flush.ToText()
                });
            }

            // Same rule as mounting type: both HAL and AC must be available for the product-type
            // radios to appear.
            if (_wiringAccessoriesRange.AvailableProductTypes.HasFlag(WiringAccessoriesProductType.HAL | WiringAccessoriesProductType.AC))
            {
                var productType = ProductType;
                newItems.Add(new GenericSectionItemViewModel
                {
                    Title = AppResources.RockerMaterialModificationScreenProductType
                });
                newItems.Add(new GenericRadioItemViewModel<WiringAccessoriesProductType>
                {
                    Tag = WiringAccessoriesProductType.HAL,
                    IsSelected = productType == WiringAccessoriesProductType.HAL,
                    Label = WiringAccessoriesProductType.HAL.ToText()
                });
                newItems.Add(new GenericRadioItemViewModel<WiringAccessoriesProductType>
                {
                    Tag = WiringAccessoriesProductType.AC,
                    IsSelected = productType == WiringAccessoriesProductType.AC,
                    Label = WiringAccessoriesProductType.AC.ToText()
                });
            }

            var isMultipleMechanismAreaVisible = _hasMultipleMechanismOption;
            var isClawVisible = _hasClawOption;
            // Evaluated on every rebuild because it depends on MountingType, which the mounting
            // radios can change.
            var hasBacklightOptions = IsBacklightAvailable();

            // Created on the first build only; its enabled and selected state are recomputed below
            // each time the row is shown.
            _multipleMechanismSwitchItem ??= new GenericSwitchItemViewModel
            {
                Label = AppResources.PlateOptionsOptionsMultipleMechanismsLabel
            };

            // Initial selection comes from the saved item and is applied only at creation, so
            // later rebuilds keep the user's toggle.
            if (_backlightSwitchItem == null)
            {
                _backlightSwitchItem = new BacklightItemViewModel
                {
                    Label = AppResources.WiringAccessoriesPlateMaterialModificationBacklight,
                    IsEnabled = true
                };
                _backlightSwitchItem.SetIsSelectedSilently(PlateFunctionItem.IsBacklightSelected);
            }

            if (_clawSwitchItem == null)
            {
                // IsEnabled is decided once here; later changes of plate function or texture do
                // not re-evaluate it.
                _clawSwitchItem = new GenericSwitchItemViewModel
                {
                    Label = AppResources.PlateOptionsOptionsClawLabel,
                    IsEnabled = IsClawOptionEnabled()
                };
                _clawSwitchItem.SetIsSelectedSilently(PlateFunctionItem.IsClawSelected);
            }

            // A single "Options" header covers the three switches, shown when at least one of them
            // will follow.
            if (isMultipleMechanismAreaVisible || hasBacklightOptions || isClawVisible)
            {
                newItems.Add(new GenericSectionItemViewModel
                {
                    Title = AppResources.PlateOptionsOptionsLabel
                });
            }

            if (isMultipleMechanismAreaVisible)
            {
                // Multiple mechanisms count as used when any mechanism association has children.
                var areMultipleMechanismsUsed = PlateFunctionItem
                    .WiringAccessoriesItemMechanismAssociations
                    .Any(association => association.Children.Any());

                // The switch is enabled only if the service can compute a plate for the opposite
                // state: when mechanisms are currently used it tries without them, and when not,
                // it tries with them.
                _multipleMechanismSwitchItem.IsEnabled = _wiringAccessoriesService.TryComputePlateForMultipleMechanisms(PlateFunctionItem,
                                                                                                                        !areMultipleMechanismsUsed,
                                                                                                                        true) != null;

				// The switch mirrors the actual associations rather than a stored flag, so it
				// stays consistent after a recomputation.
				_multipleMechanismSwitchItem.SetIsSelectedSilently(areMultipleMechanismsUsed);

                plateInfoItem.AreMultipleMechanismsUsed = areMultipleMechanismsUsed;

                newItems.Add(_multipleMechanismSwitchItem);
            }

            if (hasBacklightOptions)
            {
                // Options depend on the current plate function, range and mounting type, so
                // changing mounting type can change which backlight products are listed.
                var backLightOptions = _wiringAccessoriesService.GetBacklightProductsByPlateFunctionRangeAndMountingType(
                    _plateFunction.Id,
                    PlateFunctionItem.IdWiringAccessoriesRange,
                    MountingType);

                // With no backlight products the switch row is not added at all, even though
                // backlight is available.
                if (backLightOptions != null && backLightOptions.Any())
                {
                    var backlightOptionItemViewModels = new List<BacklightOptionItemViewModel>();

                    // Remembers the option selected in the previous build so rebuilding the list
                    // keeps the user's choice.
                    var selectedBacklightId = _backlightSwitchItem?.BacklightOptions?.FirstOrDefault(backlightOption => backlightOption.IsSelected)?.IdBacklightProduct;

                    foreach (var backlightProduct in backLightOptions)
                    {
                        // Selection precedence: an option picked in an earlier build wins;
                        // otherwise, if the item already had backlight, its stored product;
                        // otherwise the product flagged as default. For instance, with nothing
                        // picked yet, backlight off and products A (default) and B, A starts
                        // selected.
                        backlightOptionItemViewModels.Add(new BacklightOptionItemViewModel
                        {
                            Label = backlightProduct.Product.Reference,
                            Description = backlightProduct.Product.SearchLabel,
                            IsSelected = selectedBacklightId.HasValue ? backlightProduct.IdProduct == selectedBacklightId.Value : PlateFunctionItem.IsBacklightSelected ? backlightProduct.IdProduct == PlateFunctionItem.IdBacklightProduct : backlightProduct.IsDefault,
                            IsEnabled = _backlightSwitchItem.IsSelected,
                            IdBacklightProduct = backlightProduct.IdProduct
                        });
                    }

                    _backlightSwitchItem.BacklightOptions = new System.Collections.ObjectModel.ObservableCollection<BacklightOptionItemViewModel>(backlightOptionItemViewModels);
                    newItems.Add(_backlightSwitchItem);
                }
            }

            if (isClawVisible)
            {
                newItems.Add(_clawSwitchItem);
            }

            // Items is bound to the UI, so the swap is marshalled to the main thread because
            // LoadItemsAsync may run on a background thread.
            InvokeOnMainThread(() => Items.ReplaceWith(newItems));
        }

        /// <summary>
        /// Fills fields and bound properties from the PlateFunctionItem named by the navigation
        /// parameter; it logs and stops early when the item or its plate function cannot be found.
        /// </summary>
        void LoadParameterData()
        {
            // The item is taken out of the parameter service by the id carried in the parameter.
            PlateFunctionItem = _navigationParameterService.GetAndRemoveParameter<PlateFunctionItem>(_plateOptionsParameter.IdPlateFunctionItem);

            if (PlateFunctionItem == null)
            {
                Logger.AddLog("There is no Plate Function item. Please provide a valid Plate Function item.");
                return;
            }

            _plateFunction = _plateFunctionRepository.FindById(PlateFunctionItem.IdPlateFunction);

            if (_plateFunction == null)
            {
                Logger.AddLog("There is no valid Id for the Plate Function. Please provide a valid Id for the Plate Function.");
                return;
            }

            // Candidate pool for later orientation and center-distance searches, limited to the
            // current capacity.
            _plateFunctionsInSameCapacity = _plateFunctionRepository.GetPlateFunctionsByCapacity(_plateFunction.Capacity);

            _hasClawOption = _wiringAccessoriesRangeRepository.IsFasteningTypeOptionVisible();

            // The multiple-mechanism switch is offered when mechanisms could be replaced by
            // multiple ones, or when some association already has children so the user can turn it
            // off.
            _hasMultipleMechanismOption = _wiringAccessoriesService.DoesPlateContainMechanismsReplaceableByMultipleMechanisms(PlateFunctionItem)
                                          || PlateFunctionItem.WiringAccessoriesItemMechanismAssociations.Any(association => association.Children.Any());

            _wiringAccessoriesRange = _wiringAccessoriesRangeRepository.FindById(PlateFunctionItem.IdWiringAccessoriesRange);

            WiringAccessoryRangeLabel = _wiringAccessoriesRange?.Label;

            // The texture ids are re-read from the found textures rather than copied from the
            // item.
            var plateTexture = _textureRepository.FindById(PlateFunctionItem.IdPlateTexture);
            var rockerTexture = _textureRepository.FindById(PlateFunctionItem.IdRockerTexture);

            PlateTextureId = plateTexture.Id;
            RockerTextureId = rockerTexture.Id;

            // Header text joining plate and rocker texture labels, e.g. labels "White" and "Black"
            // give "White / Black".
            TextureNamesCombination = $"{plateTexture.Label} / {rockerTexture.Label}";

            // Orientation, layout and center distance start from the item's plate function so the
            // matching rows show as selected.
            CenterDistance = _plateFunction.CenterDistance;
            PlateOrientation = _plateFunction.PlateOrientationType;
            PlateLayout = _plateFunction.PlateLayoutType;

            PlateImagePath = _localImageService.GetFileName(plateTexture.PlatePhotoFileName,
                                                            _localImageService.WiringAccessoriesTexture);
            RockerImagePath = _localImageService.GetFileName(rockerTexture.RockerPhotoFileName,
                                                             _localImageService.WiringAccessoriesTexture);

            ProductType = PlateFunctionItem.ProductType;
            MountingType = PlateFunctionItem.MountingType;
        }

        /// <summary>
        /// Wraps GetPlateFunctionForPlateOptions to decide whether an option row is enabled.
        /// </summary>
        bool ExistsPlateFunctionForPlateOptions(int idTexture,
                                                PlateLayoutType plateLayoutType,
                                                PlateOrientationType plateOrientation,
                                                double? centerDistance)
        {
            var plateFunction = GetPlateFunctionForPlateOptions(idTexture, plateLayoutType, plateOrientation, centerDistance);

            return plateFunction != null;
        }

        /// <summary>
        /// Finds the plate function of the current capacity matching a center distance and
        /// orientation, then accepts it only if the current range has a plate range for it with
        /// products in the given texture; otherwise returns null.
        /// </summary>
        IPlateFunction GetPlateFunctionForPlateOptions(int idTexture,
                                              PlateLayoutType plateLayoutType,
                                              PlateOrientationType plateOrientation,
                                              double? centerDistance)
        {
            // Vertical plates match on center distance and orientation only; horizontal ones must
            // also match layout. Nullable equality means a null distance matches only plate
            // functions without a distance. The first match is taken, so later matches in the pool
            // are never considered.
            var plateFunction = _plateFunctionsInSameCapacity.FirstOrDefault(
                pf => pf.CenterDistance == centerDistance &&
                      pf.PlateOrientationType == plateOrientation &&
                      (plateOrientation == PlateOrientationType.Vertical ||
                       pf.PlateLayoutType == plateLayoutType));

            if (plateFunction == null)
            {
                return null;
            }

            // A plate function not offered by the current range is rejected.
            var plateRange = _plateRangeRepository.GetPlateRangeByPlateFunctionAndRange(plateFunction.Id, PlateFunctionItem.IdWiringAccessoriesRange);

            if (plateRange == null)
            {
                return null;
            }

            // Products are filtered by texture, so an option whose plate exists but not in the
            // chosen plate texture is rejected.
            var plateRangeProducts = _plateRangeProductRepository.GetPlateRangeProductsByPlateRangeAndPlateTexture(plateRange.Id, idTexture);

            if (plateRangeProducts?.Any() == true)
            {
                return plateFunction;
            }

            return null;
        }

        /// <summary>
        /// The claw option is enabled only when all hold: the project's building unit is in the
        /// Generated construction-site state, the range requires plate frame computing, the plate
        /// function has a plate range in this range, and some product coupled to that plate range
        /// has claw fastening.
        /// </summary>
        bool IsClawOptionEnabled()
        {
            var projectBuildingUnit = _projectStructureTreeService.GetProjectBuildingUnitNode(_projectStateService.Project);

            if (projectBuildingUnit.ConstructionSiteState != ConstructionSiteState.Generated)
            {
                return false;
            }

            if (_wiringAccessoriesRange?.IsPlateFrameComputingRequired != true)
            {
                return false;
            }

            var plateRange = _plateRangeRepository.GetPlateRangeByPlateFunctionAndRange(
                                                      _plateFunction.Id,
                                                      PlateFunctionItem.IdWiringAccessoriesRange);

            if (plateRange == null)
            {
                return false;
            }

            var plateRangeProducts = _plateRangeProductRepository.GetPlateRangeProductsByPlateRange(
                                                                    plateRange.Id);

            // Null only when the repository returned null; an empty sequence still goes on to
            // FindByIds and yields false below.
            var coupleClawProductIds = plateRangeProducts?
                                       .Where(plateRangeProduct =>
                                           plateRangeProduct.PlateProductRelationType == PlateProductRelationType.Couple)
                                       .Select(plateRangeProduct => plateRangeProduct.IdProduct);

            if (coupleClawProductIds == null)
            {
                return false;
            }

            var products = _productRepository.FindByIds(coupleClawProductIds);

            if (products?.Any(product => product.WiringAccessoriesFasteningType == FasteningType.Claw) == true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Backlight is unavailable as soon as any associated mechanism function is of Interior
        /// type; otherwise the service decides from plate function, range and mounting type.
        /// </summary>
        bool IsBacklightAvailable()
        {
            foreach (var association in PlateFunctionItem.WiringAccessoriesItemMechanismAssociations)
            {
                if (_mechanismFunctionRepository.FindById(association.IdMechanismFunction).MechanismFunctionType ==
                    MechanismFunctionType.Interior)
                {
                    return false;
                }
            }

            return _wiringAccessoriesService.IsBacklightAvailable(_plateFunction.Id,
                PlateFunctionItem.IdWiringAccessoriesRange, MountingType);
        }

        /// <summary>
        /// Dispatches the tapped row by type; pattern order matters, as the first matching case
        /// wins, and rows of other types, such as the plate info row, are ignored.
        /// </summary>
        async Task OnItemSelectedAsync(MvxNotifyPropertyChanged item)
        {
            switch (item)
            {
                // The image header row opens the customization screen.
                case GenericImageDetailsItemViewModel plateInfoItem:
                    await GoToWiringAccessoriesCustomizationAsync(plateInfoItem).ConfigureAwait(false);
                    break;

                case PlateDirectionItemViewModel plateDirectionItemViewModel:
                    await OnSelectPlateDirectionAsync(plateDirectionItemViewModel).ConfigureAwait(false);
                    break;

                case PlateCenterDistanceItemViewModel plateCenterDistanceItemViewModel:
                    await OnSelectPlateCenterDistanceAsync(plateCenterDistanceItemViewModel).ConfigureAwait(false);
                    break;

                case GenericRadioItemViewModel<MountingType> mountingType:
                    await OnSelectMountingTypeAsync(mountingType).ConfigureAwait(false);
                    break;

                case GenericRadioItemViewModel<WiringAccessoriesProductType> productType:
                    await OnSelectProductTypeAsync(productType).ConfigureAwait(false);
                    break;

                case GenericSwitchItemViewModel genericSwitchItemViewModel:
                    await OnSelectGenericSwitchItemAsync(genericSwitchItemViewModel).ConfigureAwait(false);
                    break;
            }
        }

        async Task OnSelectMountingTypeAsync(GenericRadioItemViewModel<MountingType> mountingType)
        {
            if (mountingType == null)
            {
                return;
            }

            // Changing mounting type rebuilds the list, which also refreshes backlight
            // availability and options.
            MountingType = mountingType.Tag;

            await LoadItemsAsync();
        }

        async Task OnSelectProductTypeAsync(GenericRadioItemViewModel<WiringAccessoriesProductType> productType)
        {
            if (productType == null)
            {
                return;
            }

            ProductType = productType.Tag;

            await LoadItemsAsync();
        }

        /// <summary>
        /// Switches the plate function to one with the tapped orientation and layout, keeping
        /// texture and center distance; a tap on the selected row or on a combination with no plate
        /// function does nothing.
        /// </summary>
        async Task OnSelectPlateDirectionAsync(PlateDirectionItemViewModel plateDirectionItemViewModel)
        {
            if (plateDirectionItemViewModel.IsSelected)
            {
                return;
            }

            var plateFunction = GetPlateFunctionForPlateOptions(
                                        PlateTextureId,
                                        plateDirectionItemViewModel.PlateLayout,
                                        plateDirectionItemViewModel.PlateOrientation,
                                        CenterDistance);

            if (plateFunction == null)
            {
                return;
            }

            // The candidate comes from the same-capacity pool, so _plateFunctionsInSameCapacity
            // needs no reload here.
            _plateFunction = plateFunction;

            PlateOrientation = plateDirectionItemViewModel.PlateOrientation;
            PlateLayout = plateDirectionItemViewModel.PlateLayout;

            // The item records the new plate function id so validation and saving use it.
            PlateFunctionItem.IdPlateFunction = plateFunction.Id;

            await LoadItemsAsync();
        }

        /// <summary>
        /// Same flow as the direction handler, but varies the center distance while keeping the
        /// current orientation and layout.
        /// </summary>
        async Task OnSelectPlateCenterDistanceAsync(PlateCenterDistanceItemViewModel plateCenterDistanceItemViewModel)
        {
            if (plateCenterDistanceItemViewModel.IsSelected)
            {
                return;
            }

            var plateFunction = GetPlateFunctionForPlateOptions(PlateTextureId,
                                                                PlateLayout,
                                                                PlateOrientation,
                                                                plateCenterDistanceItemViewModel.CenterDistance);

            if (plateFunction == null)
            {
                return;
            }

            _plateFunction = plateFunction;

            CenterDistance = plateCenterDistanceItemViewModel.CenterDistance;

            PlateFunctionItem.IdPlateFunction = plateFunction.Id;

            await LoadItemsAsync();
        }

        /// <summary>
        /// Toggles any switch row; only the multiple-mechanism switch triggers further work, while
        /// claw and backlight values are read later in OnValidateAsync.
        /// </summary>
        async Task OnSelectGenericSwitchItemAsync(GenericSwitchItemViewModel genericSwitchItemViewModel)
        {
            genericSwitchItemViewModel.IsSelected = !genericSwitchItemViewModel.IsSelected;

            if (genericSwitchItemViewModel != _multipleMechanismSwitchItem)
            {
                return;
            }

            // Asks the service for a plate matching the new switch state; when none can be
            // computed the toggle stays but the item and list are left unchanged.
            var plateFunctionItem = _wiringAccessoriesService.TryComputePlateForMultipleMechanisms(PlateFunctionItem, _multipleMechanismSwitchItem.IsSelected, true);

            if (plateFunctionItem == null)
            {
                return;
            }

            // Copies the computed associations and plate function id into the edited item instead
            // of replacing the object.
            PlateFunctionItem.WiringAccessoriesItemMechanismAssociations = plateFunctionItem.WiringAccessoriesItemMechanismAssociations;
            PlateFunctionItem.IdPlateFunction = plateFunctionItem.IdPlateFunction;

            _plateFunction = _plateFunctionRepository.FindById(PlateFunctionItem.IdPlateFunction);
            // Capacity can change with multiple mechanisms, so the candidate pool and the derived
            // orientation, layout and distance are reloaded before rebuilding.
            _plateFunctionsInSameCapacity = _plateFunctionRepository.GetPlateFunctionsByCapacity(_plateFunction.Capacity);

            CenterDistance = _plateFunction.CenterDistance;
            PlateOrientation = _plateFunction.PlateOrientationType;
            PlateLayout = _plateFunction.PlateLayoutType;

            await LoadItemsAsync();
        }

        /// <summary>
        /// Hands the edited item to the customization screen through the parameter service and, on
        /// a non-null result, reloads range, textures, images and plate function from the result
        /// and the item before rebuilding the list.
        /// </summary>
        async Task GoToWiringAccessoriesCustomizationAsync(GenericImageDetailsItemViewModel item)
        {
            // The returned id lets the customization screen fetch this same PlateFunctionItem
            // instance.
            var plateFunctionItemId = _navigationParameterService.AddParameter(PlateFunctionItem);

            var parameter = new WiringAccessoriesCustomizationParameter
            {
                IsRoomLevel = false,
                IdPlateFunctionItem = plateFunctionItemId,
                IdNewPlateFunction = _plateFunction.Id
            };

            var result = await NavigationService.Navigate<InventoryCustomizationViewModel, WiringAccessoriesCustomizationParameter, WiringAccessoriesCustomizationResult>(parameter);

            // A null result leaves every field and the list untouched.
            if (result == null)
            {
                return;
            }

            PlateTextureId = result.IdPlateTexture;
            RockerTextureId = result.IdRockerTexture;
            ProductType = result.ProductType;
            MountingType = result.MountingType;

            // The range can change on the customization screen, so label and range-dependent
            // sections are refreshed from the result.
            _wiringAccessoriesRange = _wiringAccessoriesRangeRepository.FindById(result.IdWiringAccessoriesRange);

            WiringAccessoryRangeLabel = _wiringAccessoriesRange?.Label;

            var plateTexture = _textureRepository.FindById(PlateTextureId);
            var rockerTexture = _textureRepository.FindById(RockerTextureId);

            var plateTextureLabel = plateTexture.Label;
            var laquerTextureLabel = rockerTexture.Label;

            TextureNamesCombination = $"{plateTextureLabel} / {laquerTextureLabel}";

            PlateImagePath = _localImageService.GetFileName(plateTexture.PlatePhotoFileName,
                                     _localImageService.WiringAccessoriesTexture);
            RockerImagePath = _localImageService.GetFileName(rockerTexture.RockerPhotoFileName,
                                      _localImageService.WiringAccessoriesTexture);

            // The plate function is re-read from the item's id, then capacity pool, orientation,
            // layout and distance are derived from it as in LoadParameterData.
            _plateFunction = _plateFunctionRepository.FindById(PlateFunctionItem.IdPlateFunction);

            _plateFunctionsInSameCapacity = _plateFunctionRepository.GetPlateFunctionsByCapacity(_plateFunction.Capacity);

            CenterDistance = _plateFunction.CenterDistance;
            PlateOrientation = _plateFunction.PlateOrientationType;
            PlateLayout = _plateFunction.PlateLayoutType;

            await LoadItemsAsync();
        }

        /// <summary>
        /// Commits the screen: checks the backlight choice, writes claw and backlight settings into
        /// the item, applies range, textures, mounting and product type, saves the current project
        /// and closes.
        /// </summary>
        async Task OnValidateAsync()
        {
            if (IsBacklightAvailable()
                && _backlightSwitchItem != null
                && _backlightSwitchItem.IsSelected
                && _backlightSwitchItem.BacklightOptions?.Any() == true)
            {
                // With backlight on and options listed, one option must be selected; otherwise an
                // alert is shown and nothing is saved.
                if (_backlightSwitchItem.BacklightOptions.FirstOrDefault(backlightOption => backlightOption.IsSelected) == null)
                {
                    var config = new AlertConfig
                    {
                        Message = AppResources.SelectedBacklightOptionLimit,
                        OkText = AppResources.GlobalOK
                    };

                    await _userDialogs.AlertAsync(config);
                    return;
                }
            }

            // Claw is stored as false when its switch was never created.
            PlateFunctionItem.IsClawSelected = _clawSwitchItem?.IsSelected ?? false;
            // Availability is checked again so a backlight toggle left on is not saved when the
            // current mounting type or mechanisms make backlight unavailable.
            PlateFunctionItem.IsBacklightSelected = IsBacklightAvailable() && _backlightSwitchItem.IsSelected;
            // The chosen backlight product id is stored only when backlight is kept; otherwise the
            // id is reset to 0.
            PlateFunctionItem.IdBacklightProduct = PlateFunctionItem.IsBacklightSelected && _backlightSwitchItem.BacklightOptions != null ? _backlightSwitchItem.BacklightOptions.FirstOrDefault(backlightOption => backlightOption.IsSelected).IdBacklightProduct : 0;

            // Passes the fields directly, i.e. the values last set through the bound properties,
            // together with the current range id.
            _wiringAccessoriesService.ApplyTexturesForRooms(null, PlateFunctionItem, _wiringAccessoriesRange.Id, _plateTextureId, _rockerTextureId, _mountingType, _productType);

            // Saving happens before closing, so the previous screen sees the persisted project.
            await _projectService.SaveProjectAsync(_projectStateService.Project);
            await NavigationService.Close(this);
        }
    }
}
