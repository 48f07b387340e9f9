/*
 * Builds the row list for one room's wiring accessories details tab and lets the user rearrange
 * gangs by dragging them between plates. ReloadItems rebuilds Items from Room in a fixed order:
 * header rows, the rows added by AddWiringAccessoriesRange, each plate row followed by its gang
 * rows, then a section row and one row per autonomous mechanism. A drag runs
 * DoOnDragStartedCommand, then DoOnDragChangedCommand for each row crossed, which moves the
 * dragged row live in Items, then one of the drop commands, all of which end in
 * DoOnDragEndedCommandAsync. The drop adds the gang's association to a plate, either the one above
 * the drop row, a new one, or one picked on the gang moving screen, then removes it from its
 * source plate, rebuilds Items and clears the drag state kept in the Dragging* properties.
 */
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Installation.WiringAccessoriesItems;
using DataLayer.Storage.Installation.WiringAccessoriesItems;
using IWiringAccessoriesItem = DataLayer.Portable.Installation.WiringAccessoriesItems.IWiringAccessoriesItem;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Messages;
using RenroFen.Parameters;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using RenroFen.Results;
using DataLayer.Portable.Extensions;
using Message.Portable.Resources;

namespace RenroFen.ViewModels.Projects.WiringAccessories.RoomsOverview
{
    /// <summary>
    /// Items holds every row of the tab as objects of mixed types, so row positions carry meaning:
    /// the drag handlers work on raw indexes into Items, and GetParentPlate finds a gang's plate by
    /// walking back to the nearest PlateItemViewModel row. Any change to the row order built in
    /// ReloadItems must keep each plate row directly followed by its gang rows.
    /// </summary>
    public class DetailsViewModel : TabListContentBaseViewModel
    {

        /// <summary>
        /// Lowest row index a gang drag may start from or move to. Drag starts with
        /// DraggingRowIndex below 3 are ignored, and DoOnDragChangedCommand refuses moves to rows
        /// below it, so the header rows at the top of Items never shift. Because the idle value of
        /// DraggingInitialIndex is 0, which is below 3, the same constant also marks that no drag
        /// is in progress.
        /// </summary>
        private const int ConstantMinGangDragIndex = 3;

        /// <summary>
        /// Several of these are also handed to the base class; the copies kept here serve row
        /// building, drop validation and navigation in this class.
        /// </summary>
        private readonly IPlateFunctionRepository _plateFunctionRepository;
        private readonly IMechanismFunctionRepository _mechanismFunctionRepository;
        private readonly IMechanismFunctionMechanismRepository _mechanismFunctionMechanismRepository;
        private readonly IWiringAccessoriesItemRepository _wiringAccessoriesItemRepository;
        private readonly ILightingAreaRepository _lightingAreaRepository;
        private readonly IWiringAccessoriesService _wiringAccessoriesService;
        private readonly IWiringAccessoriesRangeRepository _wiringAccessoriesRangeRepository;
        private readonly IMechanismRangeRepository _mechanismRangeRepository;
        private readonly ITextureRepository _textureRepository;
        private readonly INavigationParameterService _navigationParameterService;
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IMvxMessenger _messenger;
        private readonly IProjectStateService _projectStateService;
        private readonly IProjectRoomService _projectRoomService;
        private bool _isDragging;

        /// <summary>
        /// Row index the dragged gang occupies at this moment; DoOnDragChangedCommand moves the row
        /// from here to the newly reported index and then updates it.
        /// </summary>
        private int _draggingPreviousIndex;

        /// <summary>
        /// Row index where the drag began. RemoveGangFromOriginePlateFunctionItem searches upward
        /// from it for the source plate row, and any value below ConstantMinGangDragIndex makes
        /// drag-change events be ignored.
        /// </summary>
        private int _draggingInitialIndex;

        /// <summary>
        /// Last row the dragged gang was moved to, read on drop as the row whose nearest plate
        /// above receives the gang. It stays 0 when the gang was never moved, and GetParentPlate(0)
        /// finds no plate, so such a drop leaves the plates unchanged.
        /// </summary>
        private int _draggingDestinationIndex;

        /// <summary>
        /// These four flags are computed once per drag in DoOnDragStartedCommand and tell the view
        /// which drop targets apply; IsGangMovingEnabled is true when any of the other three is.
        /// IsAddingNewPlateEnabled and IsMovingToOtherRoomEnabled are also passed on to the gang
        /// moving screen.
        /// </summary>
        private bool _isAddingNewPlateEnabled;
        private bool _isMovingToOtherPlateEnabled;
        private bool _isMovingToOtherRoomEnabled;
        private bool _isGangMovingEnabled;
        /// <summary>
        /// Row the view is asked to show; ReloadItems sets it on every rebuild and always leaves it
        /// at 0.
        /// </summary>
        private int _itemRowToDisplay;

        /// <summary>
        /// Plate row index that the next ReloadItems hands to ItemRowToDisplay once before
        /// resetting it to 0.
        /// </summary>
        private int _destinationPlateIndex;

        /// <summary>
        /// The gang row being dragged, set at drag start. Every drop path reads it and stops early
        /// when it is null, and CleanDraggingParameters clears it.
        /// </summary>
        private GangItemViewModel _draggingGangItemViewModel;
        private MvxCommand<DragGangItemViewModel> _onDragStartedCommand;
        private MvxCommand<DragGangItemViewModel> _onDragChangedCommand;
        private MvxAsyncCommand<GangItemViewModel> _onGoToMechanismOptionsCommand;
        private MvxAsyncCommand<NonPlateItemViewModel> _onNonPlateGoToMechanismOptionsCommand;
        private MvxAsyncCommand _onDragEndedCommand;
        private MvxAsyncCommand<PlateItemViewModel> _onGoToWiringAccessoriesPlateOrientationCommand;
        private MvxAsyncCommand _onDragToOtherRoomCommand;
        private MvxAsyncCommand _onDragToAddNewPlateCommand;
        private MvxAsyncCommand _onDragToMoveOtherPlateCommand;

        public DetailsViewModel(ICurrentProjectService currentProjectService,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IPlateFunctionRepository plateFunctionRepository,
            IWiringAccessoriesRangeRepository wiringAccessoriesRangeRepository,
            IMechanismFunctionRepository mechanismFunctionRepository,
            IMechanismFunctionMechanismRepository mechanismFunctionMechanismRepository,
            IWiringAccessoriesItemRepository wiringAccessoriesItemRepository,
            IMechanismRangeRepository mechanismRangeRepository,
            ITextureRepository textureRepository,
            IMvxMessenger messenger,
            ILocalImageService localImageService,
            INavigationParameterService navigationParameterService,
            ILightingAreaRepository lightingAreaRepository,
            IAnalyticsService analyticsService,
            IWiringAccessoriesService wiringAccessoriesService,
            IProjectRoomService projectRoomService,
            IProjectStateService projectStateService)
            : base(navigationService,
                userDialogs,
                wiringAccessoriesRangeRepository,
                textureRepository,
                localImageService,
                navigationParameterService,
                analyticsService)
        {
            // Only some services reach the base class; the rest are stored here and used while
            // building rows, validating drops and opening other screens.
            _plateFunctionRepository = plateFunctionRepository;
            _mechanismFunctionRepository = mechanismFunctionRepository;
            _mechanismFunctionMechanismRepository = mechanismFunctionMechanismRepository;
            _wiringAccessoriesItemRepository = wiringAccessoriesItemRepository;
            _lightingAreaRepository = lightingAreaRepository;
            _wiringAccessoriesService = wiringAccessoriesService;
            _wiringAccessoriesRangeRepository = wiringAccessoriesRangeRepository;
            _mechanismRangeRepository = mechanismRangeRepository;
            _textureRepository = textureRepository;
            _messenger = messenger;
            _navigationParameterService = navigationParameterService;
            _currentProjectService = currentProjectService;
            _projectRoomService = projectRoomService;
            _projectStateService = projectStateService;
        }

        public bool IsDragging
        {
            get => _isDragging;
            set => SetProperty(ref _isDragging, value);
        }

        public int DraggingDestinationIndex
        {
            get => _draggingDestinationIndex;
            set => SetProperty(ref _draggingDestinationIndex, value);
        }

        public int DraggingInitialIndex
        {
            get => _draggingInitialIndex;
            set => SetProperty(ref _draggingInitialIndex, value);
        }

        public int DraggingPreviousIndex
        {
            get => _draggingPreviousIndex;
            set => SetProperty(ref _draggingPreviousIndex, value);
        }

        /// <summary>
        /// True when the dragged gang's plate holds more than one association or an association
        /// with children. Example: a plate with two plain associations, or one multi-mechanism,
        /// allows a new plate; a plate with a single plain association does not.
        /// </summary>
        public bool IsAddingNewPlateEnabled
        {
            get => _isAddingNewPlateEnabled;
            set => SetProperty(ref _isAddingNewPlateEnabled, value);
        }

        public bool IsMovingToOtherPlateEnabled
        {
            get => _isMovingToOtherPlateEnabled;
            set => SetProperty(ref _isMovingToOtherPlateEnabled, value);
        }

        public bool IsMovingToOtherRoomEnabled
        {
            get => _isMovingToOtherRoomEnabled;
            set => SetProperty(ref _isMovingToOtherRoomEnabled, value);
        }

        public bool IsGangMovingEnabled
        {
            get => _isGangMovingEnabled;
            set => SetProperty(ref _isGangMovingEnabled, value);
        }

        /// <summary>
        /// When set, the drop goes through AddGangToDestinationPlatefunctionItemAsync with newPlate
        /// true. CleanDraggingParameters resets it.
        /// </summary>
        public bool DraggingToNewPlate { get; set; }

        /// <summary>
        /// When set, the drop goes through InventoryGangMovingViewModel, on the same path as
        /// DraggingToOtherRoom, where the target is chosen on that screen. CleanDraggingParameters
        /// resets it.
        /// </summary>
        public bool DraggingToOtherPlateByMoving { get; set; }

        /// <summary>
        /// When set, the drop goes through InventoryGangMovingViewModel, where another room is
        /// picked. CleanDraggingParameters resets it.
        /// </summary>
        public bool DraggingToOtherRoom { get; set; }

        /// <summary>
        /// Uses RaisePropertyChanged directly instead of SetProperty, so the change is announced
        /// even when the new value equals the old one; setting 0 after every reload therefore still
        /// raises the event each time.
        /// </summary>
        public int ItemRowToDisplay
        {
            get => _itemRowToDisplay;

            set
            {
                _itemRowToDisplay = value;
                RaisePropertyChanged(nameof(ItemRowToDisplay));
            }
        }

        public GangItemViewModel DraggingGangItemViewModel
        {
            get => _draggingGangItemViewModel;
            set => SetProperty(ref _draggingGangItemViewModel, value);
        }

        /// <summary>
        /// Set from outside this class; when true, AddEmptySpaceItems adds a second header row
        /// marked IsExtraSpace, which shifts every later row down by one.
        /// </summary>
        public bool IsAnyInventoryProductObsolete { get; set; }

        /// <summary>
        /// Each command is created on first read and then reused, so every row built in
        /// AddPlatesAndGangs and GenerateGangItemViewModels shares the same command instances.
        /// </summary>
        public MvxCommand<DragGangItemViewModel> OnDragStartedCommand
            => _onDragStartedCommand ?? (_onDragStartedCommand = new MvxCommand<DragGangItemViewModel>(DoOnDragStartedCommand));

        public MvxCommand<DragGangItemViewModel> OnDragChangedCommand
            => _onDragChangedCommand ?? (_onDragChangedCommand = new MvxCommand<DragGangItemViewModel>(DoOnDragChangedCommand));

        public MvxAsyncCommand OnDragEndedCommand
            => _onDragEndedCommand ?? (_onDragEndedCommand = new MvxAsyncCommand(DoOnDragEndedCommandAsync));

        public MvxAsyncCommand OnDragToOtherRoomCommand
            => _onDragToOtherRoomCommand ?? (_onDragToOtherRoomCommand = new MvxAsyncCommand(DoOnDragToOtherRoomCommand));

        public MvxAsyncCommand OnDragToAddNewPlateCommand
            => _onDragToAddNewPlateCommand ?? (_onDragToAddNewPlateCommand = new MvxAsyncCommand(DoOnDragToAddNewPlateCommand));

        public MvxAsyncCommand OnDragToMoveOtherPlateCommand
            => _onDragToMoveOtherPlateCommand ?? (_onDragToMoveOtherPlateCommand = new MvxAsyncCommand(DoOnDragToMoveOtherPlateCommand));

        public MvxAsyncCommand<GangItemViewModel> OnGoToMechanismOptionsCommand
            => _onGoToMechanismOptionsCommand ?? (_onGoToMechanismOptionsCommand = new MvxAsyncCommand<GangItemViewModel>(DoOnGoToMechanismOptionsCommandAsync));

        public MvxAsyncCommand<NonPlateItemViewModel> OnNonPlateGoToMechanismOptionsCommand
            => _onNonPlateGoToMechanismOptionsCommand ?? (_onNonPlateGoToMechanismOptionsCommand = new MvxAsyncCommand<NonPlateItemViewModel>(DoOnNonPlateGoToMechanismOptionsCommandAsync));

        public MvxAsyncCommand<PlateItemViewModel> OnGoToWiringAccessoriesPlateOrientationCommand
            => _onGoToWiringAccessoriesPlateOrientationCommand ?? (_onGoToWiringAccessoriesPlateOrientationCommand = new MvxAsyncCommand<PlateItemViewModel>(DoGoToWiringAccessoriesPlateOrientationCommandAsync));

        /// <summary>
        /// Assigns a fresh collection before filling it, whereas ReloadItems reuses the current
        /// collection and only clears it.
        /// </summary>
        public override void LoadItems()
        {
            Items = new ObservableCollection<MvxNotifyPropertyChanged>();
            ReloadItems();
        }

        /// <summary>
        /// A texture change on the room rebuilds every row from scratch, which also discards any
        /// live drag reordering.
        /// </summary>
        public override void OnRoomTexturesChanged()
        {
            LoadItems();
        }

        /// <summary>
        /// Drop handling and loading both end here after Room's data has changed, so the rows
        /// always reflect the model rather than the live moves made during a drag.
        /// </summary>
        private void ReloadItems()
        {
            Items.Clear();
            AddEmptySpaceItems();
            AddWiringAccessoriesRange();
            AddPlatesAndGangs();
            // A pending destination row is announced once, then the index is reset, so
            // ItemRowToDisplay ends at 0 after every reload.
            if (_destinationPlateIndex > 0)
            {
                ItemRowToDisplay = _destinationPlateIndex;
            }

            _destinationPlateIndex = 0;
            ItemRowToDisplay = _destinationPlateIndex;
        }

        /// <summary>
        /// The first row is always an empty header; the optional second header only appears when
        /// IsAnyInventoryProductObsolete is set.
        /// </summary>
        private void AddEmptySpaceItems()
        {
            var emptyHeaderItem = new GenericEmptyHeaderItemViewModel();
            Items.Add(emptyHeaderItem);
            if (IsAnyInventoryProductObsolete)
            {
                var emptyHeaderItemForLegend = new GenericEmptyHeaderItemViewModel()
                {
                    IsExtraSpace = true,
                };
                Items.Add(emptyHeaderItemForLegend);
            }
        }

        /// <summary>
        /// Returns without plate or autonomous rows when Room or its PlateFunctionItems is null. A
        /// plate is skipped together with its gangs when its plate function or range cannot be
        /// found by id, or when it has no association list.
        /// </summary>
        private void AddPlatesAndGangs()
        {
            if (Room?.PlateFunctionItems == null)
            {
                return;
            }

            foreach (var plateFunctionItem in Room.PlateFunctionItems)
            {
                var plateFunction = GetPlateFunction(plateFunctionItem);
                var range = GetWiringAccessoriesRange(plateFunctionItem.IdWiringAccessoriesRange);

                if (plateFunction == null || range == null || plateFunctionItem.WiringAccessoriesItemMechanismAssociations == null)
                {
                    continue;
                }

                // Built through the IoC container rather than with new, unlike the other rows.
                var plateViewModel = Mvx.IoCProvider.IoCConstruct<PlateItemViewModel>();
                var plateTexture = _textureRepository.FindById(plateFunctionItem.IdPlateTexture);
                var rockerTexture = _textureRepository.FindById(plateFunctionItem.IdRockerTexture);
                // Catalog product for this plate's function, texture, range and mounting type;
                // only its obsolete state is used below.
                var plateProduct = _wiringAccessoriesService.GetProductByPlateFunctionAndPlateTextureAndRange(plateFunctionItem.IdPlateFunction, plateFunctionItem.IdPlateTexture, plateFunctionItem.IdWiringAccessoriesRange, plateFunctionItem.MountingType);
                plateViewModel.PlateFunction = plateFunction;
                plateViewModel.RangeName = range.Label;
                plateViewModel.Color = plateTexture?.Label;
                plateViewModel.PlateFunctionItem = plateFunctionItem;
                // The mounting type text appears only when the range offers Complete products;
                // IsComplete further needs the plate itself to be of Complete type and the service
                // to find a complete mechanism product for it.
                plateViewModel.MountingTypeName = range.AvailableProductTypes.HasFlag(WiringAccessoriesProductType.Complete) ? plateFunctionItem.MountingType.ToText() : null;
                plateViewModel.IsComplete = plateFunctionItem.ProductType == WiringAccessoriesProductType.Complete && _wiringAccessoriesService.GetCompleteMechanismProduct(plateFunctionItem) != null;
                plateViewModel.OnDragChangedCommand = OnDragChangedCommand;
                plateViewModel.OnGoToWiringAccessoriesPlateOrientationCommand = OnGoToWiringAccessoriesPlateOrientationCommand;
                // plateTexture, rockerTexture and plateProduct may be null, so each is
                // null-checked.
                plateViewModel.IsObsolete = plateFunction.WiringAccessoriesState == WiringAccessoriesState.Obsolete
                                            || plateTexture?.WiringAccessoriesState == WiringAccessoriesState.Obsolete
                                            || rockerTexture?.WiringAccessoriesState == WiringAccessoriesState.Obsolete
                                            || plateProduct?.WiringAccessoriesState == WiringAccessoriesState.Obsolete;
                // Gang rows are generated before the plate row is added. Generation may also set
                // this plate row's IsObsolete when a gang's mechanism or rocker product is
                // obsolete, so a plate is flagged for obsolete gangs as well as for its own parts.
                var gangItemViewModels = GenerateGangItemViewModels(plateViewModel);
                Items.Add(plateViewModel);
                gangItemViewModels.ForEach(gangItemViewModel => Items.Add(gangItemViewModel));
            }

            // Associations not on any plate get their own section, headed by a
            // GenericSectionItemViewModel; DoOnDragChangedCommand also uses the last such row as
            // the lower limit for drag moves.
            if (Room?.AutonomousWiringAccessoriesItemMechanismAssociations?.Any() == true)
            {
                Items.Add(new GenericSectionItemViewModel
                    { Title = AppResources.WiringAccessoriesRoomsOverviewOtherFunctionsGroupLabel });
                foreach (var autonomousWiringAccessoriesItemMechanismAssociation in Room.AutonomousWiringAccessoriesItemMechanismAssociations)
                {
                    var mechanismFunction = _mechanismFunctionRepository.FindById(autonomousWiringAccessoriesItemMechanismAssociation.IdMechanismFunction);
                    // The row keeps only the association id;
                    // DoOnNonPlateGoToMechanismOptionsCommandAsync looks the association up again
                    // in Room by that id.
                    Items.Add(new NonPlateItemViewModel
                    {
                        IdWiringAccessoriesItemMechanismAssociation =
                            autonomousWiringAccessoriesItemMechanismAssociation.IdWiringAccessoriesItemMechanismAssociation,
                        Label = mechanismFunction.Label,
                        ImageFilePath = mechanismFunction.ImageFileName,
                        OnGoToMechanismOptionsCommand = OnNonPlateGoToMechanismOptionsCommand,
                    });
                }
            }
        }

        /// <summary>
        /// Creates the gang rows of one plate in association order. A plain association gives one
        /// row; an association with Children is expanded into one row per child mechanism function
        /// listed for its parent function, all labelled with the parent's mechanism function. The
        /// mechanism range is looked up once from the first association's function and the plate's
        /// range, and its obsolete state applies to every row of the plate.
        /// </summary>
        private IEnumerable<GangItemViewModel> GenerateGangItemViewModels(PlateItemViewModel plateItemViewModel)
        {
            var plateFunctionItem = plateItemViewModel.PlateFunctionItem;
            var gangItemViewModels = new List<GangItemViewModel>();

            var idMechanism = plateFunctionItem.WiringAccessoriesItemMechanismAssociations[0].IdMechanismFunction;
            var mechanismRange = _mechanismRangeRepository.GetMechanismRangeByMechanismFunctionAndRange(idMechanism, plateFunctionItem.IdWiringAccessoriesRange);

            foreach (var wiringAccessoriesItemMechanismAssociation in plateFunctionItem
                .WiringAccessoriesItemMechanismAssociations)
            {
                // An association with children stands for a multi-mechanism; its rows always get
                // IsGoToMechanismOptionDisabled true and CanBeMovedToOtherRoom false.
                if (wiringAccessoriesItemMechanismAssociation.Children != null && wiringAccessoriesItemMechanismAssociation.Children.Any())
                {
                    var mechanismFunction = _mechanismFunctionRepository.FindById(wiringAccessoriesItemMechanismAssociation.IdMechanismFunction);
                    // Room items that own at least one of the children, matched both by item id
                    // and by the child's association id being listed on the item.
                    var labelAssociatedWiringAccessoriesItemMechanismAssociation = Room.WiringAccessoriesItems
                        .Where(item =>
                            wiringAccessoriesItemMechanismAssociation.Children.Any(mechanismAssociation =>
                                mechanismAssociation.IdWiringAccessoriesItem == item.IdWiringAccessoriesItem &&
                                item.WiringAccessoriesItemMechanismAssociationIds
                                    .Contains(mechanismAssociation.IdWiringAccessoriesItemMechanismAssociation)))
                        .ToList();

                    // Child mechanism function definitions for the parent function; they decide
                    // how many rows are built and give each row its image.
                    var mechanismFunctionMechanism =
                        _mechanismFunctionMechanismRepository.GetChildrenMechanismFunctions(
                            wiringAccessoriesItemMechanismAssociation.IdMechanismFunction).ToList();
                    if (mechanismFunctionMechanism != null)
                    {
                        var plateProduct = _wiringAccessoriesService.GetMechanismProductByMechanismFunctionAndRange(mechanismFunction.Id, plateFunctionItem.IdRockerTexture, plateFunctionItem.IdWiringAccessoriesRange);
                        var rockerProduct = _wiringAccessoriesService.GetRockerProductByMechanismFunctionAndRockerTextureAndRange(mechanismFunction.Id, plateFunctionItem.IdRockerTexture, plateFunctionItem.IdWiringAccessoriesRange);
                        if ((plateProduct != null && plateProduct.WiringAccessoriesState == WiringAccessoriesState.Obsolete)
                            || (rockerProduct != null && rockerProduct.WiringAccessoriesState == WiringAccessoriesState.Obsolete))
                        {
                            plateItemViewModel.IsObsolete = true;
                        }
                        // A working copy of the children: each matched child is removed after use,
                        // so two definitions with the same child function id take two different
                        // child associations. Example: definitions F and F with children c1 and c2
                        // of function F give a row for c1, then one for c2.
                        var children = wiringAccessoriesItemMechanismAssociation.Children.ToList();
                        foreach (var mechanismFunctionMechanismChild in mechanismFunctionMechanism)
                        {
                            var childAssociation = children.FirstOrDefault(child =>
                                child.IdMechanismFunction == mechanismFunctionMechanismChild.IdMechanismFunctionChild);
                            var wiringAccessoriesItem = labelAssociatedWiringAccessoriesItemMechanismAssociation
                                .FirstOrDefault(item =>
                                    item.IdWiringAccessoriesItem == childAssociation.IdWiringAccessoriesItem &&
                                    item.WiringAccessoriesItemMechanismAssociationIds.Contains(childAssociation.IdWiringAccessoriesItemMechanismAssociation));

                            // When no current-room item matched, the item is looked up in the
                            // other rooms and written back through the ref argument, and the room
                            // found is returned so the label names it.
                            var originalRoom = GetOriginalRoom(wiringAccessoriesItemMechanismAssociation, ref wiringAccessoriesItem);

                            var wiringAccessoriesItemFromDatabase =
                                _wiringAccessoriesItemRepository.FindById(childAssociation.IdWiringAccessoriesItem);

                            // Starts as the parent association's item id; GetAppliance replaces it
                            // for lighting areas.
                            var selectedIdWiringAccessoriesItem =
                                wiringAccessoriesItemMechanismAssociation.IdWiringAccessoriesItem;
                            var labelGangItem = GetAppliance(wiringAccessoriesItemMechanismAssociation
                                , wiringAccessoriesItemFromDatabase, wiringAccessoriesItem, originalRoom, ref selectedIdWiringAccessoriesItem);

                            gangItemViewModels.Add(new GangItemViewModel
                            {
                                SelectedIdWiringAccessoriesItem = selectedIdWiringAccessoriesItem,
                                WiringAccessoriesItemMechanismAssociation = childAssociation,
                                Label = mechanismFunction.Label,
                                Id = mechanismFunction.Id,
                                Appliance = labelGangItem,
                                ImageFilePath = mechanismFunctionMechanismChild.ImageFileName,
                                PlateFunctionItem = plateFunctionItem,
                                MechanismFunction = mechanismFunction,
                                OnDragStartedCommand = OnDragStartedCommand,
                                OnDragChangedCommand = OnDragChangedCommand,
                                OnDragEndedCommand = OnDragEndedCommand,
                                OnGoToMechanismOptionsCommand = OnGoToMechanismOptionsCommand,
                                IsGoToMechanismOptionDisabled = true,
                                CanBeMovedToOtherRoom = false,
                                IsObsolete = mechanismFunction.WiringAccessoriesState == WiringAccessoriesState.Obsolete
                                             || mechanismRange.WiringAccessoriesState == WiringAccessoriesState.Obsolete
                                             || plateProduct is { WiringAccessoriesState: WiringAccessoriesState.Obsolete }
                                             || rockerProduct is { WiringAccessoriesState: WiringAccessoriesState.Obsolete },
                            });
                            children.Remove(childAssociation);
                        }
                    }
                }
                else
                {
                    // A plain association produces a row only when its mechanism function, its
                    // catalog item and its installation item, from this room or another, are all
                    // found; otherwise it is left out without notice.
                    var mechanismFunction = _mechanismFunctionRepository.FindById(wiringAccessoriesItemMechanismAssociation.IdMechanismFunction);
                    var wiringAccessoriesItemFromDatabase =
                        _wiringAccessoriesItemRepository.FindById(wiringAccessoriesItemMechanismAssociation.IdWiringAccessoriesItem);
                    var wiringAccessoriesItem = Room.WiringAccessoriesItems
                        .FirstOrDefault(item =>
                            item.IdWiringAccessoriesItem == wiringAccessoriesItemMechanismAssociation.IdWiringAccessoriesItem &&
                            item.WiringAccessoriesItemMechanismAssociationIds.Contains(wiringAccessoriesItemMechanismAssociation.IdWiringAccessoriesItemMechanismAssociation));

                    var originalRoom = GetOriginalRoom(wiringAccessoriesItemMechanismAssociation, ref wiringAccessoriesItem);

                    var selectedIdWiringAccessoriesItem =
                        wiringAccessoriesItemMechanismAssociation.IdWiringAccessoriesItem;
                    var labelGangItem = GetAppliance(wiringAccessoriesItemMechanismAssociation
                        , wiringAccessoriesItemFromDatabase, wiringAccessoriesItem, originalRoom, ref selectedIdWiringAccessoriesItem);
                    if (mechanismFunction != null && wiringAccessoriesItemFromDatabase != null && wiringAccessoriesItem != null)
                    {
                        var plateProduct = _wiringAccessoriesService.GetMechanismProductByMechanismFunctionAndRange(mechanismFunction.Id, plateFunctionItem.IdRockerTexture, plateFunctionItem.IdWiringAccessoriesRange);
                        var rockerProduct = _wiringAccessoriesService.GetRockerProductByMechanismFunctionAndRockerTextureAndRange(mechanismFunction.Id, plateFunctionItem.IdRockerTexture, plateFunctionItem.IdWiringAccessoriesRange);

                        if ((plateProduct != null && plateProduct.WiringAccessoriesState == WiringAccessoriesState.Obsolete) 
                            || (rockerProduct != null && rockerProduct.WiringAccessoriesState == WiringAccessoriesState.Obsolete))
                        {
                            plateItemViewModel.IsObsolete = true;
                        }
                        // Number of mechanism functions the service offers for this item, range
                        // and relation type; with 0 or 1 there is nothing to choose, so the
                        // options command is disabled. Example: a count of 3 enables it.
                        var numberOfMechanismInRelationType
                            = _wiringAccessoriesService.GetMechanismFunctionsForWiringAccesoriesAndRelationType(
                                selectedIdWiringAccessoriesItem,
                                plateFunctionItem.IdWiringAccessoriesRange,
                                wiringAccessoriesItemMechanismAssociation.MechanismItemRelationType).Count;
                        // A null IsMechanismInterRoomMovable on the catalog item counts as not
                        // movable to another room.
                        gangItemViewModels.Add(new GangItemViewModel
                        {
                            SelectedIdWiringAccessoriesItem = selectedIdWiringAccessoriesItem,
                            WiringAccessoriesItemMechanismAssociation = wiringAccessoriesItemMechanismAssociation,
                            Label = mechanismFunction.Label,
                            Id = mechanismFunction.Id,
                            Appliance = labelGangItem,
                            ImageFilePath = mechanismFunction.ImageFileName,
                            PlateFunctionItem = plateFunctionItem,
                            MechanismFunction = mechanismFunction,
                            OnDragStartedCommand = OnDragStartedCommand,
                            OnDragChangedCommand = OnDragChangedCommand,
                            OnDragEndedCommand = OnDragEndedCommand,
                            OnGoToMechanismOptionsCommand = OnGoToMechanismOptionsCommand,
                            IsGoToMechanismOptionDisabled = numberOfMechanismInRelationType <= 1,
                            CanBeMovedToOtherRoom = wiringAccessoriesItemFromDatabase.IsMechanismInterRoomMovable ?? false,
                            IsObsolete = mechanismFunction.WiringAccessoriesState == WiringAccessoriesState.Obsolete
                                         || mechanismRange.WiringAccessoriesState == WiringAccessoriesState.Obsolete
                                         || plateProduct is { WiringAccessoriesState: WiringAccessoriesState.Obsolete }
                                         || rockerProduct is { WiringAccessoriesState: WiringAccessoriesState.Obsolete }
                        });
                    }
                }
            }

            return gangItemViewModels;
        }

        /// <summary>
        /// Used when an association's item is not among Room's items. Walks the project's other
        /// rooms in the order GetRooms returns and stops at the first whose items include one with
        /// the same item id that also lists this association id; that item is written through the
        /// ref parameter and its room returned. Returns null without searching when the item was
        /// already found, and null when no room matches, leaving the item null.
        /// </summary>
        private IRoom GetOriginalRoom(IWiringAccessoriesItemMechanismAssociation wiringAccessoriesItemMechanismAssociation, ref IWiringAccessoriesItem wiringAccessoriesItem)
        {
            IRoom originalRoom = null;
            if (wiringAccessoriesItem == null)
            {
                foreach (var room in _projectRoomService.GetRooms(_projectStateService.Project).Except(new[] { Room }))
                {
                    wiringAccessoriesItem = room.WiringAccessoriesItems
                        .FirstOrDefault(item =>
                            item.IdWiringAccessoriesItem ==
                            wiringAccessoriesItemMechanismAssociation.IdWiringAccessoriesItem &&
                            item.WiringAccessoriesItemMechanismAssociationIds.Contains(
                                wiringAccessoriesItemMechanismAssociation
                                    .IdWiringAccessoriesItemMechanismAssociation));
                    if (wiringAccessoriesItem != null)
                    {
                        originalRoom = room;
                        break;
                    }
                }
            }

            return originalRoom;
        }

        /// <summary>
        /// Builds the appliance text of a gang row. Two interfaces named IWiringAccessoriesItem are
        /// in play: the catalog one for the database item, written in full, and the installation
        /// one for the room item, through the using alias.
        /// </summary>
        private string GetAppliance(IWiringAccessoriesItemMechanismAssociation wiringAccessoriesItemMechanismAssociation, DataLayer.Portable.Catalog.IWiringAccessoriesItem wiringAccessoriesItemFromDatabase, IWiringAccessoriesItem wiringAccessoriesItem, IRoom originalRoom, ref int selectedIdWiringAccessoriesItem)
        {
            string labelGangItem;
            if (wiringAccessoriesItem is SpecializedCircuitWiringAccessoriesItem specializedCircuit)
            {
                labelGangItem = specializedCircuit.ApplianceLabel ?? string.Empty;
            }
            else if (wiringAccessoriesItem is LightingAreaWiringAccessoriesItem lightingArea)
            {
                // Lighting areas show the lighting area's label, and the row's selected item id
                // becomes the light control item, which DoOnGoToMechanismOptionsCommandAsync later
                // sends as IdWiringAccessoriesItem.
                labelGangItem = _lightingAreaRepository.FindById(lightingArea.IdLightingArea).Label ?? string.Empty;
                selectedIdWiringAccessoriesItem = lightingArea.IdLightControlWiringAccessoriesItem;
            }
            else
            {
                // Other items use the catalog label, with the order number appended when above 1:
                // order 2 gives the label followed by " 2", order 1 the label alone. A missing
                // catalog item yields " 2" or null, since string concatenation treats null as
                // empty.
                labelGangItem = wiringAccessoriesItemMechanismAssociation.WiringAccesoriesItemOrderNumber > 1
                    ? wiringAccessoriesItemFromDatabase?.Label + " " + wiringAccessoriesItemMechanismAssociation.WiringAccesoriesItemOrderNumber
                    : wiringAccessoriesItemFromDatabase?.Label;
            }

            // Items found in another room get that room's name in parentheses; a room named Hall
            // turns "Label" into "Label (Hall)".
            if (originalRoom != null)
            {
                labelGangItem += $" ({originalRoom.Name})";
            }

            return labelGangItem;
        }

        private IWiringAccessoriesRange GetWiringAccessoriesRange(int idWiringAccessoriesRange)
        {
            return _wiringAccessoriesRangeRepository.FindById(idWiringAccessoriesRange);
        }

        private IPlateFunction GetPlateFunction(IPlateFunctionItem plateFunctionItem)
        {
            return _plateFunctionRepository.FindById(plateFunctionItem.IdPlateFunction);
        }

        /// <summary>
        /// Starts a drag: ignores rows below ConstantMinGangDragIndex and payloads without a gang,
        /// logs the source, records the start row and decides which drop targets apply. Moving to
        /// another room needs at least one room in the project and a row built with
        /// CanBeMovedToOtherRoom, which child rows of multi-mechanisms never are.
        /// </summary>
        private void DoOnDragStartedCommand(DragGangItemViewModel dragGangItemViewModel)
        {
            if (dragGangItemViewModel == null || dragGangItemViewModel.DraggingRowIndex < ConstantMinGangDragIndex)
            {
                return;
            }

            var gangItem = dragGangItemViewModel.DraggingGangItemViewModel;
            if (gangItem == null)
            {
                return;
            }

            // Plate rows are matched to the gang by reference to the same PlateFunctionItem
            // instance; the result is only used for the logged plate label, which may be empty.
            var plateItemViewModel =
                Items.OfType<PlateItemViewModel>().FirstOrDefault(plateItemViewModel =>
                    plateItemViewModel.PlateFunctionItem == gangItem.PlateFunctionItem);
            AnalyticsService.TrackEvent("WiringAccessories_Details",
                new Dictionary<string, string>
                {
                    {
                        "MechanismDrag",
                        $"{gangItem.Id} {gangItem.Label}"
                    },
                    {
                        "WiringAccessoriesItem",
                        gangItem.Appliance
                    },
                    {
                        "SourcePlate",
                        $"{gangItem?.PlateFunctionItem?.IdPlateFunction} {plateItemViewModel?.Label}"
                    },
                });
            // Initial and previous index both start at the pressed row; DraggingDestinationIndex
            // stays untouched until a move actually happens.
            DraggingInitialIndex = dragGangItemViewModel.DraggingRowIndex;
            DraggingPreviousIndex = dragGangItemViewModel.DraggingRowIndex;
            IsAddingNewPlateEnabled =
                gangItem.PlateFunctionItem?.WiringAccessoriesItemMechanismAssociations?.Count > 1 ||
                gangItem.PlateFunctionItem?.WiringAccessoriesItemMechanismAssociations?.Any(association =>
                    association.Children.Any()) == true;
            // Needs at least two plates in Room, since with one plate there is no other plate to
            // move to.
            IsMovingToOtherPlateEnabled = Room?.PlateFunctionItems?.Count > 1;
            IsMovingToOtherRoomEnabled = _projectRoomService.GetRooms(_projectStateService.Project).Any() && dragGangItemViewModel.DraggingGangItemViewModel.CanBeMovedToOtherRoom;
            IsGangMovingEnabled = IsAddingNewPlateEnabled || IsMovingToOtherPlateEnabled || IsMovingToOtherRoomEnabled;
            DraggingGangItemViewModel = dragGangItemViewModel.DraggingGangItemViewModel;
            // Runs the change handler once at the start index; as that index equals
            // DraggingPreviousIndex, no row moves yet.
            DoOnDragChangedCommand(dragGangItemViewModel);
        }

        /// <summary>
        /// Handles each row reported during a drag by moving the dragged row there in Items, so the
        /// list reorders live while the model stays unchanged until the drop.
        /// </summary>
        private void DoOnDragChangedCommand(DragGangItemViewModel dragGangItemViewModel)
        {
            if (DraggingInitialIndex < ConstantMinGangDragIndex)
            {
                return;
            }

            var currentRowIndex = dragGangItemViewModel.DraggingRowIndex;

            // The lower bound is the last section row: the dragged row may neither reach it nor
            // pass it. If none is found, IndexOf gives -1, and that or any index up to 2 means no
            // lower bound. Example: with the section at row 9, a move to 8 is applied and a move
            // to 9 is ignored.
            var footerPlateEmptyView = (GenericSectionItemViewModel)Items.LastOrDefault(item => item is GenericSectionItemViewModel);
            var footerPlateEmptyIndex = Items.IndexOf(footerPlateEmptyView);
            footerPlateEmptyIndex = footerPlateEmptyIndex > 2 ? footerPlateEmptyIndex : int.MaxValue;
            if (currentRowIndex != DraggingPreviousIndex && currentRowIndex >= ConstantMinGangDragIndex && currentRowIndex < footerPlateEmptyIndex)
            {
                // Move shifts the rows in between by one, and DraggingPreviousIndex follows the
                // dragged row so the next Move starts from where it now sits.
                Items.Move(DraggingPreviousIndex, currentRowIndex);
                DraggingDestinationIndex = currentRowIndex;
                DraggingPreviousIndex = currentRowIndex;
            }
        }

        /// <summary>
        /// The three drop-target commands only set their flag and share DoOnDragEndedCommandAsync,
        /// which chooses its path from the flags.
        /// </summary>
        private async Task DoOnDragToMoveOtherPlateCommand()
        {
            DraggingToOtherPlateByMoving = true;
            await DoOnDragEndedCommandAsync();
        }

        private async Task DoOnDragToAddNewPlateCommand()
        {
            DraggingToNewPlate = true;
            await DoOnDragEndedCommandAsync();
        }

        private async Task DoOnDragToOtherRoomCommand()
        {
            DraggingToOtherRoom = true;
            await DoOnDragEndedCommandAsync();
        }

        /// <summary>
        /// Finishes a drag. Moves to another plate or room go through InventoryGangMovingViewModel
        /// unless the mechanism is of type Alone; plain drops call
        /// AddGangToDestinationPlatefunctionItemAsync, with a new plate when DraggingToNewPlate is
        /// set. When a destination plate item comes back, the gang is removed from its source
        /// plate. Past the null-gang check, every path rebuilds the rows from Room and clears the
        /// drag state, so a cancelled or rejected drop simply restores the rows.
        /// </summary>
        private async Task DoOnDragEndedCommandAsync()
        {
            var gangItem = DraggingGangItemViewModel;
            if (gangItem == null)
            {
                return;
            }

            IPlateFunctionItem plateFunctionItem = null;
            var destinationPlateIndex = default(int);
            if (DraggingToOtherPlateByMoving || DraggingToOtherRoom)
            {
                // Alone mechanisms cannot be moved to another plate or room; after the alert the
                // drop ends with a plain reload.
                if (gangItem.MechanismFunction.MechanismFunctionType == MechanismFunctionType.Alone)
                {
                    await UserDialogs.AlertAsync(AppResources.DetailScreenAlertIsAlonMechanism);
                }
                else
                {
                    // Room's position in the project's room list, plus ids under which Room and
                    // the source plate item are registered with the navigation parameter service,
                    // go to the moving screen together with two of the flags computed at drag
                    // start.
                    var roomIndex = _projectRoomService.GetRooms(_projectStateService.Project).ToList().IndexOf(Room);
                    var idRoom = _navigationParameterService.AddParameter(Room);
                    var idPlateFunction = _navigationParameterService.AddParameter(gangItem.PlateFunctionItem);
                    var idWiringAccessoriesItemMechanismAssociation =
                        gangItem.WiringAccessoriesItemMechanismAssociation.IdWiringAccessoriesItemMechanismAssociation;

                    var gangMovingParameter = new GangMovingParameter
                    {
                        GangItem = gangItem,
                        IdRoom = idRoom,
                        RoomIndex = roomIndex,
                        IdPlateFunctionItem = idPlateFunction,
                        IdWiringAccessoriesItemMechanismAssociation = idWiringAccessoriesItemMechanismAssociation,
                        IsDraggingToOtherRoomAvailable = IsMovingToOtherRoomEnabled,
                        IsDraggingToNewPlateAvailable = IsAddingNewPlateEnabled,
                    };

                    var result = await NavigationService.Navigate<InventoryGangMovingViewModel, GangMovingParameter, GangMovingResult>(gangMovingParameter);

                    // A null result leaves plateFunctionItem null, so nothing is removed. A plate
                    // item registered under the result's id takes precedence and its row index
                    // becomes the destination; otherwise a plate item carried directly on the
                    // result is used, with the last row as destination.
                    if (result != null)
                    {
                        var plateFunctionItemFromParameter =
                            _navigationParameterService.GetAndRemoveParameter<IPlateFunctionItem>(result
                                .IdPlateFunctionItem);
                        if (plateFunctionItemFromParameter != null)
                        {
                            plateFunctionItem = plateFunctionItemFromParameter;
                            var currentPlate = Items.OfType<PlateItemViewModel>().FirstOrDefault(plateItemViewModel =>
                                plateItemViewModel.PlateFunctionItem == plateFunctionItem);
                            if (currentPlate != null)
                            {
                                destinationPlateIndex = Items.IndexOf(currentPlate);
                            }
                        }
                        else if (result.PlateFunctionItem != null)
                        {
                            plateFunctionItem = result.PlateFunctionItem;
                            destinationPlateIndex = Items.Count - 1;
                        }
                    }
                }
            }
            else
            {
                // Returns null when the drop is rejected or the gang is already on the target,
                // which skips the removal below.
                var newPlateFunctionItem = await AddGangToDestinationPlatefunctionItemAsync(DraggingToNewPlate);
                plateFunctionItem = newPlateFunctionItem;
                destinationPlateIndex = DraggingDestinationIndex;
            }

            // The plate row lookup for the log runs before removal and reload, while the target
            // row still sits in Items.
            if (plateFunctionItem != null)
            {
                var currentPlate = Items.OfType<PlateItemViewModel>().FirstOrDefault(plateItemViewModel =>
                    plateItemViewModel.PlateFunctionItem == plateFunctionItem);
                AnalyticsService.TrackEvent("WiringAccessories_Details",
                    new Dictionary<string, string>
                    {
                        {
                            "MechanismDrop",
                            $"{gangItem.Id} {gangItem.Label}"
                        },
                        {
                            "WiringAccessoriesItem",
                            gangItem.Appliance
                        },
                        {
                            "TargetPlate",
                            $"{plateFunctionItem.IdPlateFunction} {currentPlate?.Label}"
                        },
                    });
                // Removal from the source runs only after the gang was added to its destination,
                // and the service receives that destination item.
                RemoveGangFromOriginePlateFunctionItem(plateFunctionItem);
            }

            // Rebuilding discards the live moves made during the drag and shows Room as changed by
            // the drop, or unchanged if it was rejected.
            ReloadItems();
            CleanDraggingParameters();
            if (DraggingToOtherPlateByMoving)
            {
                _destinationPlateIndex = destinationPlateIndex;
            }
            // Published on every path past the null-gang check, including rejected drops, so
            // subscribers refresh their product data.
            _messenger.Publish(new WiringAccessoriesProductChangeMessage(this));
        }

        /// <summary>
        /// Returns every drag field to its idle value; DraggingInitialIndex at 0 makes
        /// DoOnDragChangedCommand ignore further change events until the next drag starts.
        /// </summary>
        private void CleanDraggingParameters()
        {
            DraggingToOtherPlateByMoving = false;
            DraggingToNewPlate = false;
            DraggingToOtherRoom = false;
            IsAddingNewPlateEnabled = false;
            IsMovingToOtherPlateEnabled = false;
            IsMovingToOtherRoomEnabled = false;
            IsGangMovingEnabled = false;
            DraggingGangItemViewModel = null;
            DraggingDestinationIndex = default;
            DraggingPreviousIndex = default;
            DraggingInitialIndex = default;
        }

        /// <summary>
        /// Opens the mechanism options screen for a plate gang, passing the row's selected item id
        /// and the plate item registered as a navigation parameter. On a result, the gang row takes
        /// the chosen mechanism function's id, label and image, and the plate row sharing the same
        /// PlateFunctionItem instance takes the returned plate function; no other rows are rebuilt.
        /// </summary>
        private async Task DoOnGoToMechanismOptionsCommandAsync(GangItemViewModel gangItemViewModel)
        {
            if (gangItemViewModel == null)
            {
                return;
            }

            var idPlateFunctionItem = _navigationParameterService.AddParameter(gangItemViewModel.PlateFunctionItem);
            var mechanismOptionsParameter = new MechanismOptionsParameter
            {
                IdWiringAccessoriesItem = gangItemViewModel.SelectedIdWiringAccessoriesItem,
                IdPlateFunctionItem = idPlateFunctionItem,
                IdWiringAccessoriesItemMechanismAssociation = gangItemViewModel
                    .WiringAccessoriesItemMechanismAssociation.IdWiringAccessoriesItemMechanismAssociation,
            };

            var result = await NavigationService.Navigate<MechanismOptionsViewModel, MechanismOptionsParameter, MechanismOptionsResult>(mechanismOptionsParameter);

            if (result != null)
            {
                var gangItemMechanismFunction =
                    _mechanismFunctionRepository.FindById(result.IdMechanismFunction);
                gangItemViewModel.MechanismFunction = gangItemMechanismFunction;
                gangItemViewModel.Id = gangItemMechanismFunction.Id;
                gangItemViewModel.Label = gangItemMechanismFunction.Label;
                gangItemViewModel.ImageFilePath = gangItemMechanismFunction.ImageFileName;

                var currentPlate = Items
                    .OfType<PlateItemViewModel>()
                    .FirstOrDefault(plateItemViewModel =>
                        plateItemViewModel.PlateFunctionItem == gangItemViewModel.PlateFunctionItem);
                if (currentPlate != null)
                {
                    var newPlateFunction = _plateFunctionRepository.FindById(result.IdPlateFunction);
                    currentPlate.PlateFunction = newPlateFunction;
                }
            }
        }

        /// <summary>
        /// Works like the plate gang version but for an autonomous association: Room is registered
        /// and its id sent as IdRoom, and the item id comes from the Room association whose id the
        /// row holds. Only the row's label and image are updated from the result.
        /// </summary>
        private async Task DoOnNonPlateGoToMechanismOptionsCommandAsync(NonPlateItemViewModel nonPlateItemViewModel)
        {
            if (nonPlateItemViewModel == null)
            {
                return;
            }

            var idWiringAccessoriesItem = _navigationParameterService.AddParameter(Room);
            var mechanismOptionsParameter = new MechanismOptionsParameter
            {
                IdWiringAccessoriesItem = Room.AutonomousWiringAccessoriesItemMechanismAssociations.FirstOrDefault(association => association.IdWiringAccessoriesItemMechanismAssociation == nonPlateItemViewModel.IdWiringAccessoriesItemMechanismAssociation).IdWiringAccessoriesItem,
                IdRoom = idWiringAccessoriesItem,
                IdWiringAccessoriesItemMechanismAssociation =
                    nonPlateItemViewModel.IdWiringAccessoriesItemMechanismAssociation,
            };
            var result = await NavigationService.Navigate<MechanismOptionsViewModel, MechanismOptionsParameter, MechanismOptionsResult>(mechanismOptionsParameter);
            if (result != null)
            {
                var mechanismFunction = _mechanismFunctionRepository.FindById(result.IdMechanismFunction);
                nonPlateItemViewModel.Label = mechanismFunction.Label;
                nonPlateItemViewModel.ImageFilePath = mechanismFunction.ImageFileName;
            }
        }

        /// <summary>
        /// Opens the plate options screen and, after it closes, reloads the plate function and
        /// refreshes plate rows. Whether the plate holds a multi-mechanism is compared before and
        /// after, and only a change there leads to the plate's gang rows being regenerated.
        /// </summary>
        private async Task DoGoToWiringAccessoriesPlateOrientationCommandAsync(PlateItemViewModel plateItemViewModel)
        {
            var hasMultipleMechanismsBeforeChange = plateItemViewModel.PlateFunctionItem.WiringAccessoriesItemMechanismAssociations.Any(association => association.Children.Any());
            var idPlateFunctionItem = _navigationParameterService.AddParameter(plateItemViewModel.PlateFunctionItem);
            var plateOptionsParameter = new PlateOptionsParameter
            {
                IdPlateFunctionItem = idPlateFunctionItem,
                IsRoomVisiblePlatesOnly = Room.AreTexturesAppliedOnlyForVisiblePlates,
            };
            await NavigationService.Navigate<InventoryPlateOptionsViewModel, PlateOptionsParameter, EmptyResult>(plateOptionsParameter);

            plateItemViewModel.PlateFunction =
                _plateFunctionRepository.FindById(plateItemViewModel.PlateFunctionItem.IdPlateFunction);

            var hasMultipleMechanismsAfterChange = plateItemViewModel.PlateFunctionItem.WiringAccessoriesItemMechanismAssociations.Any(association => association.Children.Any());
            if (hasMultipleMechanismsBeforeChange != hasMultipleMechanismsAfterChange)
            {
                // Removes the gang rows right after the plate row, stopping at the first row of
                // another type; ToList takes a snapshot first, because removing from Items while
                // enumerating it would throw.
                foreach (var mechanism in Items.SkipWhile(item => item != plateItemViewModel).Skip(1).TakeWhile(item => item is GangItemViewModel).ToList())
                {
                    Items.Remove(mechanism);
                }

                var gangItemViewModels = GenerateGangItemViewModels(plateItemViewModel);

                // If the plate is now the last row, gangs are appended; otherwise each is inserted
                // directly after the plate in reverse order, which leaves them in generated order.
                // Example: g1, g2, g3 inserted as g3, g2, g1 at the same index read g1, g2, g3.
                if (Items.LastOrDefault() == plateItemViewModel)
                {
                    foreach (var gangItemViewModel in gangItemViewModels)
                    {
                        Items.Add(gangItemViewModel);
                    }
                }
                else
                {
                    var plateIndex = Items.IndexOf(plateItemViewModel) + 1;
                    // The list is typed as IEnumerable here, so Reverse is the LINQ one, which
                    // returns a reversed sequence instead of reversing a list in place.
                    foreach (var gangItemViewModel in gangItemViewModels.Reverse())
                    {
                        Items.Insert(plateIndex, gangItemViewModel);
                    }
                }
            }

            // Calls the base implementation directly; this class's override would call LoadItems
            // and rebuild every row, including the ones just regenerated.
            base.OnRoomTexturesChanged();
            // Every plate row's range name, color, mounting type and completeness are recomputed
            // as in AddPlatesAndGangs, not only the edited plate's.
            foreach (var plateItem in Items.OfType<PlateItemViewModel>())
            {
                var plateRange = _wiringAccessoriesRangeRepository.FindById(plateItem.PlateFunctionItem.IdWiringAccessoriesRange);
                plateItem.RangeName = plateRange.Label;
                plateItem.Color = _textureRepository.FindById(plateItem.PlateFunctionItem.IdPlateTexture)?.Label;
                plateItem.MountingTypeName = plateRange.AvailableProductTypes.HasFlag(WiringAccessoriesProductType.Complete) ? plateItem.PlateFunctionItem.MountingType.ToText() : null;
                plateItem.IsComplete = plateItem.PlateFunctionItem.ProductType == WiringAccessoriesProductType.Complete && _wiringAccessoriesService.GetCompleteMechanismProduct(plateItem.PlateFunctionItem) != null;
            }
        }

        /// <summary>
        /// Adds the dragged gang's association to the plate whose row is nearest above
        /// DraggingDestinationIndex, or to a new plate added to Room, then adapts that plate.
        /// Returns the changed plate item, or null when the drop is rejected: Alone mechanism,
        /// mechanism outside the range, target plate with an Alone mechanism, gang already on the
        /// target, or no plate function fitting the new set of mechanisms. In the last case the
        /// added association is removed again, and a plate created for the drop is removed from
        /// Room.
        /// </summary>
        private async Task<IPlateFunctionItem> AddGangToDestinationPlatefunctionItemAsync(bool newPlate = false)
        {
            var rowindex = DraggingDestinationIndex;
            var currentGang = DraggingGangItemViewModel;
            if (currentGang == null)
            {
                return null;
            }

            if (currentGang.MechanismFunction.MechanismFunctionType == MechanismFunctionType.Alone)
            {
                await UserDialogs.AlertAsync(AppResources.DetailScreenAlertIsAlonMechanism);
                return null;
            }

            PlateItemViewModel currentPlate = null;
            IPlateFunctionItem plateFunctionItem;
            if (newPlate)
            {
                // A new plate uses Room's range, so the mechanism must belong to it.
                if (!_wiringAccessoriesService.IsMechanismFunctionInRange(currentGang.MechanismFunction.Id,
                        Room.IdWiringAccessoriesRange))
                {
                    await UserDialogs.AlertAsync(AppResources.DetailsScreenMechanismNotInRange,
                        AppResources.DetailsScreenUnavailableMechanism);
                    return null;
                }

                plateFunctionItem = _wiringAccessoriesService.AddNewSimplePlate(Room);
            }
            else
            {
                // The target is the nearest plate row above the drop row; with none found, as when
                // the gang was never moved and DraggingDestinationIndex is 0, nothing changes.
                currentPlate = GetParentPlate(rowindex);

                if (currentPlate == null)
                {
                    return null;
                }

                if (_wiringAccessoriesService.HasAloneMechanism(currentPlate.PlateFunctionItem))
                {
                    await UserDialogs.AlertAsync(AppResources.DetailScreenAlertPlateHasAloneMechanism);
                    return null;
                }

                plateFunctionItem = currentPlate.PlateFunctionItem;
                if (plateFunctionItem != null &&
                    !_wiringAccessoriesService.IsMechanismFunctionInRange(currentGang.MechanismFunction.Id,
                        plateFunctionItem.IdWiringAccessoriesRange))
                {
                    await UserDialogs.AlertAsync(
                        AppResources.DetailsScreenUnavailableMechanismNotInRangeOfPlate,
                        AppResources.DetailsScreenUnavailableMechanism);
                    return null;
                }
            }

            if (plateFunctionItem == null || currentGang == null)
            {
                return null;
            }

            // Duplicate detection differs: with a multi-mechanism on the plate, the gang's
            // association id is compared with every child, and the association itself with each
            // top-level one; otherwise a plain Contains test is used. Either way, a gang dropped
            // back onto its own plate returns null.
            var hasAssociationWithChildren = plateFunctionItem.WiringAccessoriesItemMechanismAssociations.Any(
                association =>
                    association.Children.Any());
            if (hasAssociationWithChildren)
            {
                var hasMechanismAssociation = false;
                foreach (var association in plateFunctionItem.WiringAccessoriesItemMechanismAssociations)
                {
                    if (association.Children != null)
                    {
                        if (association.Children.Any(item => item.IdWiringAccessoriesItemMechanismAssociation
                                .Equals(currentGang.WiringAccessoriesItemMechanismAssociation
                                    .IdWiringAccessoriesItemMechanismAssociation)))
                        {
                            hasMechanismAssociation = true;
                            // continue skips the equality test for an association already matched
                            // through its children.
                            continue;
                        }
                    }

                    if (association.Equals(currentGang.WiringAccessoriesItemMechanismAssociation))
                    {
                        hasMechanismAssociation = true;
                    }
                }

                if (hasMechanismAssociation)
                {
                    return null;
                }

                plateFunctionItem.WiringAccessoriesItemMechanismAssociations.Add(currentGang
                    .WiringAccessoriesItemMechanismAssociation);
            }
            else
            {
                if (plateFunctionItem.WiringAccessoriesItemMechanismAssociations.Contains(currentGang
                        .WiringAccessoriesItemMechanismAssociation))
                {
                    return null;
                }

                plateFunctionItem.WiringAccessoriesItemMechanismAssociations.Add(currentGang
                    .WiringAccessoriesItemMechanismAssociation);
            }

            // The plate function is recomputed for the new set: a plate with a multi-mechanism
            // whose mechanisms the service can combine uses TryComputePlateForMultipleMechanisms,
            // which may also replace the association list; any other plate asks for a function of
            // the mechanism size with the current function's orientation and layout in the plate's
            // range.
            IPlateFunction newPlateFunction = null;
            if (hasAssociationWithChildren &&
                _wiringAccessoriesService.DoesPlateContainMechanismsReplaceableByMultipleMechanisms(
                    plateFunctionItem))
            {
                var computedPlate =
                    _wiringAccessoriesService.TryComputePlateForMultipleMechanisms(plateFunctionItem,
                        hasAssociationWithChildren, false);
                if (computedPlate != null)
                {
                    newPlateFunction = _plateFunctionRepository.FindById(computedPlate.IdPlateFunction);
                    plateFunctionItem.WiringAccessoriesItemMechanismAssociations =
                        computedPlate.WiringAccessoriesItemMechanismAssociations;
                }
            }
            else
            {
                var size = _wiringAccessoriesService.GetMechanismsSizeFromPlate(plateFunctionItem);
                var currentPlateFunction = GetPlateFunction(plateFunctionItem);
                newPlateFunction = _wiringAccessoriesService.GetPlateFunctionAvailable(
                    size,
                    currentPlateFunction.PlateOrientationType,
                    currentPlateFunction.PlateLayoutType,
                    plateFunctionItem.IdWiringAccessoriesRange);
            }

            // No fitting plate function: the add is undone before alerting, and a plate created
            // for this drop is taken out of Room.
            if (newPlateFunction == null)
            {
                plateFunctionItem.WiringAccessoriesItemMechanismAssociations.Remove(currentGang
                    .WiringAccessoriesItemMechanismAssociation);

                if (newPlate)
                {
                    Room.PlateFunctionItems.Remove(plateFunctionItem);
                    await UserDialogs.AlertAsync(AppResources.DetailsScreenCouldNotAddPlateInRange, AppResources.DetailScreenAlertUncompatibilityPlateMissingTitle);
                }
                else
                {
                    await UserDialogs.AlertAsync(AppResources.DetailScreenAlertUncompatibilityPlateMissingMessage,
                        AppResources.DetailScreenAlertUncompatibilityPlateMissingTitle);
                }

                return null;
            }

            // Backlight is cleared only when the plate function actually changes and the new
            // function does not offer it for the plate's range and mounting type;
            // IdBacklightProduct goes back to 0 with it.
            if (plateFunctionItem.IsBacklightSelected && plateFunctionItem.IdPlateFunction != newPlateFunction.Id && !_wiringAccessoriesService.IsBacklightAvailable(newPlateFunction.Id, plateFunctionItem.IdWiringAccessoriesRange, plateFunctionItem.MountingType))
            {
                plateFunctionItem.IsBacklightSelected = false;
                plateFunctionItem.IdBacklightProduct = 0;
            }

            plateFunctionItem.IdPlateFunction = newPlateFunction.Id;

            // If the plate texture suits the new function, the target keeps its rocker texture
            // when it matches the source plate's or is available for the mechanism, with a warning
            // in the second case; otherwise the rocker texture reverts to the range default. If
            // the plate texture does not suit, both textures revert to the range defaults. Only
            // the first two cases point the gang row at the target plate item.
            if (_wiringAccessoriesService.IsPlateTextureAvailable(plateFunctionItem.IdWiringAccessoriesRange,
                plateFunctionItem.IdPlateTexture, newPlateFunction.Id))
            {
                // currentGang.PlateFunctionItem still refers to the source plate at this point.
                if (currentGang.PlateFunctionItem.IdRockerTexture == plateFunctionItem.IdRockerTexture)
                {
                    currentGang.PlateFunctionItem = plateFunctionItem;
                }
                else if (_wiringAccessoriesService.IsRockerTextureAvailable(plateFunctionItem.IdWiringAccessoriesRange,
                          plateFunctionItem.IdRockerTexture, currentGang.MechanismFunction.Id))
                {
                    var warningMessage = newPlate
                        ? AppResources.DetailScreenAlertUncompatibilityGangColorNewPlateMessage
                        : AppResources.DetailScreenAlertUncompatibilityGangColorMessage;
                    await UserDialogs.AlertAsync(warningMessage,
                        AppResources.DetailScreenAlertUncompatibilityGangColorTitle);
                    currentGang.PlateFunctionItem = plateFunctionItem;
                }
                else
                {
                    await UserDialogs.AlertAsync(AppResources.DetailScreenAlertUncompatibilityGangDefaultColorMessage,
                        AppResources.DetailScreenAlertUncompatibilityGangColorTitle);
                    IWiringAccessoriesRange newWiringAccessoriesRange =
                        GetWiringAccessoriesRange(plateFunctionItem.IdWiringAccessoriesRange);
                    plateFunctionItem.IdRockerTexture = newWiringAccessoriesRange.IdTextureRockerDefault;
                }
            }
            else
            {
                await UserDialogs.AlertAsync(AppResources.DetailScreenAlertUncompatibilityPlateColorMessage,
                    AppResources.DetailScreenAlertUncompatibilityPlateColorTitle);
                var newWiringAccessoriesRange =
                    GetWiringAccessoriesRange(plateFunctionItem.IdWiringAccessoriesRange);
                plateFunctionItem.IdPlateTexture = newWiringAccessoriesRange.IdTexturePlateDefault;
                plateFunctionItem.IdRockerTexture = newWiringAccessoriesRange.IdTextureRockerDefault;
            }

            // Only an existing plate has a row to update here; a new plate's row appears with the
            // next ReloadItems.
            if (currentPlate != null)
            {
                currentPlate.PlateFunction = newPlateFunction;
            }

            return plateFunctionItem;
        }

        /// <summary>
        /// Walks backward from the row above rowindex down to row 1 and returns the first plate row
        /// met, or null; row 0, the header, is never checked. Example: with plate rows only at 3
        /// and 6, rowindex 8 gives the plate at 6, rowindex 6 the one at 3, and rowindex 3 or less
        /// gives null.
        /// </summary>
        private PlateItemViewModel GetParentPlate(int rowindex)
        {
            PlateItemViewModel currentPlate = null;

            for (var i = rowindex - 1; i > 0; i--)
            {
                currentPlate = Items[i] as PlateItemViewModel;
                if (currentPlate != null)
                {
                    break;
                }
            }

            return currentPlate;
        }

        /// <summary>
        /// Removes the dragged gang's association from its source plate, taken as the plate row
        /// found above DraggingInitialIndex, through the service, which also gets Room and the
        /// destination plate item and returns plate items to drop. The source row is then pointed
        /// at Room's current item with the same id and its plate function refreshed, and rows of
        /// returned plates are removed; DoOnDragEndedCommandAsync rebuilds all rows right after.
        /// </summary>
        private void RemoveGangFromOriginePlateFunctionItem(IPlateFunctionItem plateFunctionItem)
        {
            var rowindex = DraggingInitialIndex;
            var currentGang = DraggingGangItemViewModel;
            var currentPlate = GetParentPlate(rowindex);
            // The association is passed by id inside a list, the form RemoveMechanismsFromPlate
            // takes.
            var associationToRemove = new List<Guid>()
            {
                currentGang.WiringAccessoriesItemMechanismAssociation.IdWiringAccessoriesItemMechanismAssociation,
            };
            var plateToRemove = _wiringAccessoriesService.RemoveMechanismsFromPlate(associationToRemove, Room,
                plateFunctionItem);
            // Matched by IdPlateFunctionItem in Room; when no item matches, the source row keeps
            // its old data.
            var roomPlateFunctionItem = Room.PlateFunctionItems.FirstOrDefault(pfi =>
                pfi.IdPlateFunctionItem == currentPlate.PlateFunctionItem.IdPlateFunctionItem);
            if (roomPlateFunctionItem != null)
            {
                var closingPlateProduct = _wiringAccessoriesRangeRepository.FindById(roomPlateFunctionItem.IdWiringAccessoriesRange);
                currentPlate.PlateFunctionItem = roomPlateFunctionItem;
                currentPlate.MountingTypeName = closingPlateProduct.AvailableProductTypes.HasFlag(WiringAccessoriesProductType.Complete) ? plateFunctionItem.MountingType.ToText() : null;
                currentPlate.IsComplete = plateFunctionItem.ProductType == WiringAccessoriesProductType.Complete && _wiringAccessoriesService.GetCompleteMechanismProduct(plateFunctionItem) != null;
                currentPlate.PlateFunction =
                    _plateFunctionRepository.FindById(roomPlateFunctionItem.IdPlateFunction);
            }

            // Each returned plate item loses its row, matched by IdPlateFunctionItem; ids without
            // a row are skipped.
            foreach (var guidToRemove in plateToRemove.Select(pfi => pfi.IdPlateFunctionItem))
            {
                var plateItemViewModel = Items.OfType<PlateItemViewModel>()
                    .FirstOrDefault(piv => piv.PlateFunctionItem.IdPlateFunctionItem == guidToRemove);
                if (plateItemViewModel != null)
                {
                    Items.Remove(plateItemViewModel);
                }
            }
        }
    }
}
