/*
 * Drives the screen that moves one gang, a mechanism association, off its plate onto another plate
 * of the same room, onto a newly created plate, or into another room of the project. Prepare
 * resolves the origin plate and the moved association from navigation parameters, then loads the
 * project's rooms. Every change of CurrentRoomIndex rebuilds Items as a flat list in which each
 * plate row is followed by its gang rows, optionally preceded by a new-plate row. Selecting a row
 * deselects the other plate rows, and a gang row selects the plate above it. ValidateCommand reads
 * the selected plate, edits the in-memory plate objects through the wiring accessories service
 * (mechanism list, plate function, backlight, textures) and closes the screen with a
 * GangMovingResult, or with null when nothing was applied.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Installation.WiringAccessoriesItems;
using DataLayer.Portable.Infrastructure;
using RenroFen.Parameters;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Extensions;
using Message.Portable.Resources;
using MvvmCross.ViewModels;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using DataLayer.Storage.Installation.WiringAccessoriesItems;
using LightingAreaWiringAccessoriesItem = DataLayer.Storage.Installation.WiringAccessoriesItems.LightingAreaWiringAccessoriesItem;

namespace RenroFen.ViewModels.Projects.WiringAccessories
{
    /// <summary>
    /// Receives a GangMovingParameter and closes with a GangMovingResult. The room list and Items
    /// are only built when Prepare finds the room, the origin plate and the moved association;
    /// otherwise they stay unset.
    /// </summary>
    public class InventoryGangMovingViewModel : BaseNavigationViewModel<GangMovingParameter, GangMovingResult>
    {
        #region vars and props
        /// <summary>
        /// The repositories supply catalog, texture, lighting-area and location lookups by id.
        /// Plate recomputation, range and texture checks and room moves are delegated to
        /// _wiringAccessoriesService.
        /// </summary>
        readonly ILocalImageService _localImageService;
        private readonly INavigationParameterService _navigationParameterService;
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IPlateFunctionRepository _plateFunctionRepository;
        private readonly IWiringAccessoriesRangeRepository _wiringAccessoriesRangeRepository;
        private readonly IMechanismFunctionRepository _mechanismFunctionRepository;
        private readonly IMechanismFunctionMechanismRepository _mechanismFunctionMechanismRepository;
        private readonly IWiringAccessoriesItemRepository _wiringAccessoriesItemRepository;
        private readonly ITextureRepository _textureRepository;
        private readonly ILightingAreaRepository _lightingAreaRepository;
        private readonly IPlateRangeRepository _plateRangeRepository;
        private readonly IPlateRangeProductRepository _plateRangeProductRepository;
        private readonly IWiringAccessoriesService _wiringAccessoriesService;
        private readonly ILocationRepository _locationRepository;
        private readonly IProjectRoomService _projectRoomService;
        private readonly IProjectStateService _projectStateService;

        /// <summary>
        /// Backing list for Items. It mixes plate rows and SelectableGangItemViewModel rows, so
        /// readers filter it with OfType.
        /// </summary>
        ObservableCollection<MvxNotifyPropertyChanged> _items;

        /// <summary>
        /// Index, within Rooms, of the room the gang came from. LoadItems and OnValidateAsync
        /// compare CurrentRoomIndex with it to tell a move inside this room from a move into
        /// another room.
        /// </summary>
        private int _initialRoomIndex;

        private MvxObservableCollection<IRoom> _rooms;

        public MvxObservableCollection<IRoom> Rooms
        {
            get { return _rooms; }
            set { SetProperty(ref _rooms, value); }
        }

        private int _currentRoomIndex;

        public int CurrentRoomIndex
        {
            get { return _currentRoomIndex; }
            // The change handler runs after every assignment, even one that repeats the current
            // value, so setting the index always refreshes name, photo, arrow visibility and
            // Items. Rooms must be loaded and the value within bounds, because the handler indexes
            // Rooms directly.
            private set { SetProperty(ref _currentRoomIndex, value); OnCurrentRoomIndexChanged(value); }
        }

        private string _currentRoomName;
        private bool _isPreviousRoomVisible;
        private bool _isNextRoomVisible;
        private string _currentRoomImage;

        public IRoom CurrentRoom
        {
            // ElementAtOrDefault gives null instead of throwing when _currentRoomIndex is past the
            // end of Rooms; Rooms itself must already be loaded.
            get { return Rooms.ElementAtOrDefault(_currentRoomIndex); }
        }

        public ObservableCollection<MvxNotifyPropertyChanged> Items
        {
            get => _items;
            set { SetProperty(ref _items, value); }
        }

        /// <summary>
        /// Gang being moved, taken from the parameter. The move-to-room and new-plate paths read
        /// its mechanism function, association and plate from here.
        /// </summary>
        public GangItemViewModel GangItem { get; set; }
        /// <summary>
        /// When true, the new-plate row is also offered in the gang's own room; in any other room
        /// LoadItems offers it regardless.
        /// </summary>
        public bool IsDraggingToNewPlateAvailable { get; set; }
        public bool IsDraggingToOtherRoomAvailable { get; set; }

        public string CurrentRoomName
        {
            get => _currentRoomName;
            private set => SetProperty(ref _currentRoomName, value);
        }

        /// <summary>
        /// The previous/next flags are recomputed on every room change and also guard the room
        /// commands, so the index cannot leave the list.
        /// </summary>
        public bool IsPreviousRoomVisible
        {
            get { return _isPreviousRoomVisible; }
            set { SetProperty(ref _isPreviousRoomVisible, value); }
        }

        public bool IsNextRoomVisible
        {
            get { return _isNextRoomVisible; }
            set { SetProperty(ref _isNextRoomVisible, value); }
        }

        public string CurrentPhotoFileName
        {
            get { return _currentRoomImage; }
            set { SetProperty(ref _currentRoomImage, value); }
        }

        private ICommand _validateCommand;

        public ICommand ValidateCommand
        {
            get { return _validateCommand; }
            set { SetProperty(ref _validateCommand, value); }
        }

        private ICommand _itemSelectedCommand;

        public ICommand ItemSelectedCommand
        {
            get { return _itemSelectedCommand; }
            set { SetProperty(ref _itemSelectedCommand, value); }
        }

        private ICommand _nextRoomCommand;

        public ICommand NextRoomCommand
        {
            get { return _nextRoomCommand; }
            set { SetProperty(ref _nextRoomCommand, value); }
        }

        private ICommand _previousRoomCommand;

        public ICommand PreviousRoomCommand
        {
            get { return _previousRoomCommand; }
            set { SetProperty(ref _previousRoomCommand, value); }
        }

        /// <summary>
        /// Fetched in Prepare and used only to check that the room parameter resolved; the rooms
        /// shown come from the current project.
        /// </summary>
        IRoom _room;
        /// <summary>
        /// Origin plate of the gang. Plate rows compare with it by reference to preselect it, and
        /// OnValidateAsync compares the chosen plate and its rocker texture with it.
        /// </summary>
        IPlateFunctionItem _plateFunctionItem;
        /// <summary>
        /// Id of the moved association, used to find it in Prepare and to disable its row in
        /// multi-mechanism groups.
        /// </summary>
        Guid _idWiringAccessoriesItemMechanismAssociation;
        /// <summary>
        /// Moved association object resolved in Prepare; OnValidateAsync appends it to the target
        /// plate and removes it again on failure.
        /// </summary>
        IWiringAccessoriesItemMechanismAssociation _wiringAccessoriesItemMechanismAssociation;
        #endregion

        #region constructor 

        /// <summary>
        /// Logging, navigation, dialogs and analytics go to the base class, which exposes
        /// NavigationService and UserDialogs; everything else is kept in fields.
        /// </summary>
        public InventoryGangMovingViewModel(IMvxLogProvider logProvider, ILocalImageService localImageService, IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService, INavigationParameterService navigationParameterService, ICurrentProjectService currentProjectService, IPlateFunctionRepository plateFunctionRepository, IWiringAccessoriesRangeRepository wiringAccessoriesRangeRepository, IMechanismFunctionRepository mechanismFunctionRepository, IMechanismFunctionMechanismRepository mechanismFunctionMechanismRepository, IWiringAccessoriesItemRepository wiringAccessoriesItemRepository, ITextureRepository textureRepository, ILightingAreaRepository lightingAreaRepository, IPlateRangeRepository plateRangeRepository, IPlateRangeProductRepository plateRangeProductRepository, IWiringAccessoriesService wiringAccessoriesService, ILocationRepository locationRepository, IProjectRoomService projectRoomService, IProjectStateService projectStateService) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _navigationParameterService = navigationParameterService;
            _currentProjectService = currentProjectService;
            _plateFunctionRepository = plateFunctionRepository;
            _wiringAccessoriesRangeRepository = wiringAccessoriesRangeRepository;
            _mechanismFunctionRepository = mechanismFunctionRepository;
            _mechanismFunctionMechanismRepository = mechanismFunctionMechanismRepository;
            _wiringAccessoriesItemRepository = wiringAccessoriesItemRepository;
            _textureRepository = textureRepository;
            _lightingAreaRepository = lightingAreaRepository;
            _plateRangeRepository = plateRangeRepository;
            _plateRangeProductRepository = plateRangeProductRepository;
            _wiringAccessoriesService = wiringAccessoriesService;
            _localImageService = localImageService;
            _locationRepository = locationRepository;
            _projectRoomService = projectRoomService;
            _projectStateService = projectStateService;
        }
        #endregion

        #region override

        public override void Prepare(GangMovingParameter parameter)
        {
            // A null parameter leaves the screen with no gang, rooms or items.
            if (parameter == null)
            {
                return;
            }

            GangItem = parameter.GangItem;
            IsDraggingToNewPlateAvailable = parameter.IsDraggingToNewPlateAvailable;
            IsDraggingToOtherRoomAvailable = parameter.IsDraggingToOtherRoomAvailable;
            _initialRoomIndex = parameter.RoomIndex;

            // The room and origin plate are not carried in the parameter itself; they are looked
            // up in the navigation parameter service under the ids it carries.
            _room = _navigationParameterService.GetAndRemoveParameter<IRoom>(parameter.IdRoom);
            _plateFunctionItem = _navigationParameterService.GetAndRemoveParameter<IPlateFunctionItem>(parameter.IdPlateFunctionItem);
            _idWiringAccessoriesItemMechanismAssociation = parameter.IdWiringAccessoriesItemMechanismAssociation;

            // Without both objects nothing further is loaded, so Rooms and Items stay unset.
            if (_room == null || _plateFunctionItem == null)
            {
                return;
            }

            // Cleared so that an association from an earlier Prepare cannot survive a failed
            // search below.
            _wiringAccessoriesItemMechanismAssociation = null;

            // A plate association with children is a multi-mechanism group, so the moved id is
            // searched among its children; a childless one triggers a search over the plate's
            // whole top-level list. The loop stops at the first hit. Example: plate [A with
            // children a1,a2; B], moved id a2: the first pass finds a2 in A. Moved id B: the first
            // pass finds nothing among A's children, the second pass (B has no children) searches
            // the top-level list and finds B.
            foreach (var plateAssiociation in _plateFunctionItem.WiringAccessoriesItemMechanismAssociations)
            {
                var children = plateAssiociation.Children;

                if (children != null && children.Any())
                {
                    _wiringAccessoriesItemMechanismAssociation =
                        children.FirstOrDefault(association => association.IdWiringAccessoriesItemMechanismAssociation.Equals(_idWiringAccessoriesItemMechanismAssociation));
                }
                else
                {
                    // This search covers all top-level associations of the plate, not just the one
                    // of the current iteration.
                    _wiringAccessoriesItemMechanismAssociation =
                        _plateFunctionItem.WiringAccessoriesItemMechanismAssociations.FirstOrDefault(association => association.IdWiringAccessoriesItemMechanismAssociation == parameter.IdWiringAccessoriesItemMechanismAssociation);
                }

                if (_wiringAccessoriesItemMechanismAssociation != null)
                {
                    break;
                }
            }

            // If the id matches nothing on the origin plate, rooms and items are not loaded.
            if (_wiringAccessoriesItemMechanismAssociation == null)
            {
                return;
            }

            // Rooms come first because LoadItems reads CurrentRoom; assigning the index inside
            // LoadRoomsFromProject already builds Items once.
            LoadRoomsFromProject(_initialRoomIndex);
            LoadItems();
        }

        protected override void SetupCommands()
        {
            // All four commands share the base class CanExecute; base.SetupCommands runs after
            // they exist.
            ValidateCommand = new MvxAsyncCommand(OnValidateAsync, CanExecute);
            ItemSelectedCommand = new MvxCommand<MvxNotifyPropertyChanged>(OnItemSelected, CanExecute);
            NextRoomCommand = new MvxCommand(DoOnNextRoomCommand, CanExecute);
            PreviousRoomCommand = new MvxCommand(DoOnPreviousRoomCommand, CanExecute);

            base.SetupCommands();
        }
        #endregion

        private void DoOnNextRoomCommand()
        {
            // Guarded by the visibility flag, so the index never passes Rooms.Count - 1.
            if (IsNextRoomVisible)
            {
                CurrentRoomIndex++;
            }
        }

        private void DoOnPreviousRoomCommand()
        {
            // Guarded by the visibility flag, so the index never goes below 0.
            if (IsPreviousRoomVisible)
            {
                CurrentRoomIndex--;
            }
        }

        void OnCurrentRoomIndexChanged(int newIndex)
        {
            // The direct indexer throws for an index outside Rooms. The room's location is looked
            // up by IdLocation, and its photo, when non-blank, becomes a file name in the image
            // location; otherwise no photo is shown.
            var currentRoom = Rooms[newIndex];
            CurrentRoomName = currentRoom.Name;
            var location = _locationRepository.FindById(currentRoom.IdLocation);
            CurrentPhotoFileName = !String.IsNullOrWhiteSpace(location.PhotoFileName) ? _localImageService.GetFileName(location.PhotoFileName, _localImageService.ImageLocation) : null;

            // Example: with 3 rooms, index 0 hides previous and shows next; index 2 shows previous
            // and hides next; with one room both are hidden.
            IsPreviousRoomVisible = newIndex > 0;
            IsNextRoomVisible = newIndex < Rooms.Count - 1;

            // Items is rebuilt for the new room, so selections made on the previous room's rows
            // are dropped.
            LoadItems();
        }

        void LoadRoomsFromProject(int initialRoomIndex)
        {
            // Rooms are taken from the current project in the order the room service returns them;
            // the parameter's RoomIndex is an index into this list.
            var rooms = _projectRoomService.GetRooms(_projectStateService.Project).ToList();
            Rooms = new MvxObservableCollection<IRoom>(rooms);
            CurrentRoomIndex = initialRoomIndex;
            CurrentRoomName = CurrentRoom.Name;
        }

        void LoadItems()
        {
            // index numbers only the new-plate and plate rows; gang rows get no Index. Example: a
            // new-plate row and plates P1, P2 are numbered 0, 1, 2 whatever gangs lie between
            // them.
            int index = 0;
            Items = new ObservableCollection<MvxNotifyPropertyChanged>();

            string currentRangeName;
            string currentColorName;
            // Range and colour labels for the new-plate row come from the shown room's own range
            // and textures.
            GetRoomRangeAndColorNames(out currentRangeName, out currentColorName, CurrentRoom);

            // The new-plate row appears when dragging to a new plate is allowed or when another
            // room is shown, and it starts selected only in another room, where the origin plate
            // is not listed.
            if (IsDraggingToNewPlateAvailable || CurrentRoomIndex != _initialRoomIndex)
            {
                var newPlateItem = new SelectableNewSinglePlateItemViewModel
                {
                    Index = index,
                    Label = AppResources.InventoryGangMovingNewPlate,
                    RangeName = currentRangeName,
                    Color = currentColorName,
                    IsSelected = CurrentRoomIndex != _initialRoomIndex
                };

                Items.Add(newPlateItem);
                index++;
            }

            // Each plate row is followed directly by its own gang rows; OnItemSelected depends on
            // that order to find a gang's plate.
            foreach (var plateFunctionItem in CurrentRoom.PlateFunctionItems)
            {
                var plateFunction = GetPlateFunction(plateFunctionItem);

                // The row starts selected only for the origin plate, compared by reference. Color
                // is null when the texture is not found; the range label is read without a null
                // check.
                var plateItem = new SelectablePlateItemViewModel
                {
                    Index = index,
                    PlateFunction = plateFunction,
                    RangeName = GetWiringAccessoriesRange(plateFunctionItem.IdWiringAccessoriesRange).Label,
                    Color = _textureRepository.FindById(plateFunctionItem.IdPlateTexture)?.Label,
                    PlateFunctionItem = plateFunctionItem,
                    IsSelected = plateFunctionItem == _plateFunctionItem
                };

                Items.Add(plateItem);
                index++;

                foreach (var wiringAccessoriesItemMechanismAssociation in plateFunctionItem.WiringAccessoriesItemMechanismAssociations)
                {
                    // A group with children gets one row per child mechanism function rather than
                    // one row for the group.
                    if (wiringAccessoriesItemMechanismAssociation.Children != null && wiringAccessoriesItemMechanismAssociation.Children.Any())
                    {
                        var currentWiringAccessorieItemMechanismAssociationFunction = _mechanismFunctionRepository.FindById(wiringAccessoriesItemMechanismAssociation.IdMechanismFunction);
                        // Room-level wiring accessory item that owns any child: its item id must
                        // match a child's and its association id list must contain that child's
                        // id. It is null when none matches, and GetAppliance then falls back to
                        // the catalog label.
                        var currentWiringAccessorieItemMechanismAssociationFunctionItem = CurrentRoom.WiringAccessoriesItems.FirstOrDefault(item => wiringAccessoriesItemMechanismAssociation.Children.Any(mechanismAssociation => mechanismAssociation.IdWiringAccessoriesItem == item.IdWiringAccessoriesItem && item.WiringAccessoriesItemMechanismAssociationIds.Contains(mechanismAssociation.IdWiringAccessoriesItemMechanismAssociation)));

                        // Child mechanism functions of the group's function; their order sets the
                        // order of the gang rows.
                        var children = _mechanismFunctionMechanismRepository.GetChildrenMechanismFunctions(wiringAccessoriesItemMechanismAssociation.IdMechanismFunction).ToList();

                        if (children != null)
                        {
                            // Each child function takes the first not yet used child association
                            // with the same mechanism function, which is then removed, so repeated
                            // functions map to distinct associations. Example: child functions F,
                            // F and associations a1, a2 of F give rows for a1 then a2.
                            var childrenRemaining = wiringAccessoriesItemMechanismAssociation.Children.ToList();
                            foreach (var child in children)
                            {
                                var currentMechanism = childrenRemaining.FirstOrDefault(child2 => child2.IdMechanismFunction == child.IdMechanismFunctionChild);
                                var currentWiringAccessorieItem = _wiringAccessoriesItemRepository.FindById(currentMechanism.IdWiringAccessoriesItem);
                                var idSelectedItem = wiringAccessoriesItemMechanismAssociation.IdWiringAccessoriesItem;
                                // The appliance text uses the group association, including its
                                // order number, together with the child's catalog item.
                                var currentApliance = GetAppliance(wiringAccessoriesItemMechanismAssociation, currentWiringAccessorieItem, currentWiringAccessorieItemMechanismAssociationFunctionItem, ref idSelectedItem);

                                // The label comes from the group's function and the image from the
                                // child function; the row is disabled when its child association
                                // id equals the moved id.
                                Items.Add(new SelectableGangItemViewModel
                                {
                                    Label = currentWiringAccessorieItemMechanismAssociationFunction.Label,
                                    Appliance = currentApliance,
                                    ImageFilePath = !string.IsNullOrEmpty(child.ImageFileName) ? _localImageService.GetFileName(child.ImageFileName, _localImageService.WiringAccessoriesMechanism) : null,
                                    IsEnabled = !(currentMechanism.IdWiringAccessoriesItemMechanismAssociation.Equals(_idWiringAccessoriesItemMechanismAssociation))
                                });

                                childrenRemaining.Remove(currentMechanism);
                            }
                        }
                    }
                    else
                    {
                        // A single mechanism takes label and image from its own function; the room
                        // item must match both the item id and hold this association's id.
                        var currentWiringAccessoriesItemMechanismAssociationFunction = _mechanismFunctionRepository.FindById(wiringAccessoriesItemMechanismAssociation.IdMechanismFunction);
                        var currentWiringAccessoriesItemMechanismAssociationWiringAccessoriesItem = _wiringAccessoriesItemRepository.FindById(wiringAccessoriesItemMechanismAssociation.IdWiringAccessoriesItem);
                        var currentWiringAccessorieItem = CurrentRoom.WiringAccessoriesItems.FirstOrDefault(item => item.IdWiringAccessoriesItem == wiringAccessoriesItemMechanismAssociation.IdWiringAccessoriesItem && item.WiringAccessoriesItemMechanismAssociationIds.Contains(wiringAccessoriesItemMechanismAssociation.IdWiringAccessoriesItemMechanismAssociation));
                        var idSelectedItem = wiringAccessoriesItemMechanismAssociation.IdWiringAccessoriesItem;
                        var currentApliance = GetAppliance(wiringAccessoriesItemMechanismAssociation, currentWiringAccessoriesItemMechanismAssociationWiringAccessoriesItem, currentWiringAccessorieItem, ref idSelectedItem);

                        // Disabled when the association is the moved one resolved in Prepare,
                        // compared by reference.
                        Items.Add(new SelectableGangItemViewModel
                        {
                            Label = currentWiringAccessoriesItemMechanismAssociationFunction.Label,
                            Appliance = currentApliance,
                            ImageFilePath = !string.IsNullOrEmpty(currentWiringAccessoriesItemMechanismAssociationFunction.ImageFileName) ? _localImageService.GetFileName(currentWiringAccessoriesItemMechanismAssociationFunction.ImageFileName, _localImageService.WiringAccessoriesMechanism) : null,
                            IsEnabled = !(wiringAccessoriesItemMechanismAssociation == _wiringAccessoriesItemMechanismAssociation)
                        });
                    }

                }
            }
        }

        /// <summary>
        /// Both outputs default to empty strings and are filled only when the range, plate texture
        /// and rocker texture are all found.
        /// </summary>
        private void GetRoomRangeAndColorNames(out string rangeName, out string colorName, IRoom room)
        {
            rangeName = string.Empty;
            colorName = string.Empty;

            var currentWiringAccessoriesRange = _wiringAccessoriesRangeRepository.FindById(room.IdWiringAccessoriesRange);
            var currentWiringAccessoriesPlateTexture = _textureRepository.FindById(room.IdPlateTexture);
            var currentWiringAccessoriesRockerTexture = _textureRepository.FindById(room.IdRockerTexture);

            // True only when the range offers both mounting types (Fixation and Flush) and both
            // product types (Basic and SystemDesign); a null range gives false.
            var hasBothMountingAndProductTypes = currentWiringAccessoriesRange != null && currentWiringAccessoriesRange.AvailableMountingTypes.HasFlag(
                              MountingType.Fixation)
                          && currentWiringAccessoriesRange.AvailableMountingTypes.HasFlag(
                              MountingType.Flush)
                          && currentWiringAccessoriesRange.AvailableProductTypes.HasFlag(
                              WiringAccessoriesProductType.Basic)
                          && currentWiringAccessoriesRange.AvailableProductTypes.HasFlag(
                              WiringAccessoriesProductType.SystemDesign);

            if (currentWiringAccessoriesRange != null && currentWiringAccessoriesPlateTexture != null && currentWiringAccessoriesRockerTexture != null)
            {
                rangeName = currentWiringAccessoriesRange.Label;
                // Example: a range with all four flags yields "<mounting text> / <product text> /
                // <rocker label>" from the room's own mounting and product types; otherwise
                // "<plate label> / <rocker label>".
                colorName = hasBothMountingAndProductTypes
                    ? room.MountingType.ToText() + " / " + room.ProductType.ToText() + " / " +
                      currentWiringAccessoriesRockerTexture.Label
                    : currentWiringAccessoriesPlateTexture.Label + " / " +
                      currentWiringAccessoriesRockerTexture.Label;
            }
        }

        /// <summary>
        /// Chooses the appliance text by the kind of room-level item: specialized circuit label,
        /// then lighting area label, then the catalog item label. The ref id is replaced only in
        /// the lighting-area case.
        /// </summary>
        private string GetAppliance(IWiringAccessoriesItemMechanismAssociation wiringAccessoriesItemMechanismAssociation, DataLayer.Portable.Catalog.IWiringAccessoriesItem wiringAccessoriesItemFromDatabase, DataLayer.Portable.Installation.WiringAccessoriesItems.IWiringAccessoriesItem wiringAccessoriesItem, ref int selectedIdWiringAccessoriesItem)
        {
            string currentApliance = null;
            // The room item can be null from a failed FirstOrDefault; the cast then yields null
            // and the catalog label is used.
            var specializedCircuitWiringAccessorieItem = wiringAccessoriesItem as SpecializedCircuitWiringAccessoriesItem;

            if (specializedCircuitWiringAccessorieItem != null)
            {
                currentApliance = specializedCircuitWiringAccessorieItem.ApplianceLabel;
            }
            else
            {
                var lightingAeraWiringAccessorieItem = wiringAccessoriesItem as LightingAreaWiringAccessoriesItem;

                if (lightingAeraWiringAccessorieItem != null)
                {
                    currentApliance = _lightingAreaRepository.FindById(lightingAeraWiringAccessorieItem.IdLightingArea).Label;
                    // For a lighting area the selected id becomes the light-control item's id.
                    selectedIdWiringAccessoriesItem = lightingAeraWiringAccessorieItem.IdLightControlWiringAccessoriesItem;
                }
                else
                {
                    // Example: catalog label "Socket" with order number 2 gives "Socket 2"; order
                    // number 1 or 0 gives "Socket".
                    currentApliance = wiringAccessoriesItemMechanismAssociation.WiringAccesoriesItemOrderNumber > 1 ? wiringAccessoriesItemFromDatabase.Label + " " + wiringAccessoriesItemMechanismAssociation.WiringAccesoriesItemOrderNumber : wiringAccessoriesItemFromDatabase.Label;
                }
            }

            return currentApliance;
        }

        private IWiringAccessoriesRange GetWiringAccessoriesRange(int idWiringAccessoriesRange)
        {
            return _wiringAccessoriesRangeRepository.FindById(idWiringAccessoriesRange);
        }

        private IPlateFunction GetPlateFunction(IPlateFunctionItem plateFunctionItem)
        {
            return _plateFunctionRepository.FindById(plateFunctionItem.IdPlateFunction);
        }

        void OnItemSelected(MvxNotifyPropertyChanged selectedItem)
        {
            // A plate row, including any derived row type, becomes the only selected plate row;
            // tapping an already selected plate changes nothing, so it cannot be deselected.
            if (selectedItem is SelectablePlateItemViewModel plateItem)
            {
                if (!plateItem.IsSelected)
                {
                    Items.OfType<SelectablePlateItemViewModel>().ForEach(plateItemViewModel => plateItemViewModel.IsSelected = false);
                    plateItem.IsSelected = true;
                }

                return;
            }

            if (!(selectedItem is SelectableGangItemViewModel selectedGangItemViewModel))
            {
                return;
            }

            // TakeWhile stops at the tapped row, so LastOrDefault gives the nearest plate row
            // above it. Example: [New, P1, g1, g2, P2, g3]: tapping g3 selects P2, tapping g2
            // selects P1.
            var selectedPlateItem = Items.TakeWhile(item => item != selectedGangItemViewModel).OfType<SelectablePlateItemViewModel>().LastOrDefault();

            if (selectedPlateItem != null && !selectedPlateItem.IsSelected)
            {
                Items.OfType<SelectablePlateItemViewModel>().ForEach(plateItemViewModel => plateItemViewModel.IsSelected = false);
                selectedPlateItem.IsSelected = true;
            }
        }

        async Task OnValidateAsync()
        {
            // The first selected plate row decides the branch. A row with no PlateFunctionItem
            // stands for the new-plate row.
            var currentPlate = Items.OfType<SelectablePlateItemViewModel>().FirstOrDefault(item => item.IsSelected);

            // New-plate row in another room: the gang is moved into the shown room instead of onto
            // a plate.
            if (currentPlate.PlateFunctionItem == null && CurrentRoomIndex != _initialRoomIndex)//Drag in new Plate
            {
                await AddGangToNewRoomFunctionItem();
                // The result carries the row's PlateFunctionItem, which is null on this path.
                await NavigationService.Close(this, new GangMovingResult { PlateFunctionItem = currentPlate.PlateFunctionItem });

                return;
            }

            // New-plate row in the gang's own room: a plate is created in the current room and the
            // gang added; the result carries that plate, or null when it was refused.
            if (currentPlate.PlateFunctionItem == null)
            {
                currentPlate.PlateFunctionItem = await AddGangToNewPlatefunctionItemAsync(true);
                await NavigationService.Close(this, new GangMovingResult { PlateFunctionItem = currentPlate.PlateFunctionItem });
                return;
            }

            // Dropping back onto the origin plate changes nothing and closes with a null result.
            if (currentPlate.PlateFunctionItem == _plateFunctionItem)
            {
                await NavigationService.Close(this, null);
                return;
            }

            // A target plate holding an alone mechanism accepts no other gang.
            if (_wiringAccessoriesService.HasAloneMechanism(currentPlate.PlateFunctionItem))
            {
                await UserDialogs.AlertAsync(AppResources.DetailScreenAlertPlateHasAloneMechanism);
                await NavigationService.Close(this, null);
                return;

            }

            // The moved mechanism function is checked against the target plate's range before the
            // plate is touched.
            var currentMechanism = _mechanismFunctionRepository.FindById(_wiringAccessoriesItemMechanismAssociation.IdMechanismFunction);
            var currentPlateItem = currentPlate.PlateFunctionItem;

            if (!_wiringAccessoriesService.IsMechanismFunctionInRange(currentMechanism.Id, currentPlateItem.IdWiringAccessoriesRange))
            {
                await UserDialogs.AlertAsync(AppResources.GangMovingScreenMechanismNotInRange, AppResources.GangMovingScreenUnavailableMechanism);
                await NavigationService.Close(this, null);
                return;
            }

            //Drag and drop mechanism on plate which containt other mechanism
            currentPlateItem.WiringAccessoriesItemMechanismAssociations.Add(_wiringAccessoriesItemMechanismAssociation);

            IPlateFunction newPlateFunction = null;
            // True when any association on the target plate, after the append, is a group with
            // children.
            var multipleMechanisms = currentPlateItem.WiringAccessoriesItemMechanismAssociations.Any(association => association.Children != null && association.Children.Any());

            if (multipleMechanisms && _wiringAccessoriesService.DoesPlateContainMechanismsReplaceableByMultipleMechanisms(currentPlateItem))
            {
                // The computed plate replaces the association list only when it is not null;
                // otherwise newPlateFunction stays null and the move is rolled back below.
                var computedPlateItem = _wiringAccessoriesService.TryComputePlateForMultipleMechanisms(currentPlateItem, multipleMechanisms, false);

                if (computedPlateItem != null)
                {
                    newPlateFunction = _plateFunctionRepository.FindById(computedPlateItem.IdPlateFunction);
                    currentPlateItem.WiringAccessoriesItemMechanismAssociations = computedPlateItem.WiringAccessoriesItemMechanismAssociations;
                }
            }
            else
            {
                // Looks for a plate function sized for the plate's mechanisms with the same
                // orientation and layout as its current function, within the plate's range.
                var numberOfMechanisms = _wiringAccessoriesService.GetMechanismsSizeFromPlate(currentPlateItem);
                var currentPlateFunction = GetPlateFunction(currentPlateItem);
                newPlateFunction = _wiringAccessoriesService.GetPlateFunctionAvailable(numberOfMechanisms, currentPlateFunction.PlateOrientationType, currentPlateFunction.PlateLayoutType, currentPlateItem.IdWiringAccessoriesRange);
            }

            if (newPlateFunction == null)
            {
                // Rollback: the target plate gets back its previous association list contents and
                // the screen closes with a null result.
                currentPlateItem.WiringAccessoriesItemMechanismAssociations.Remove(_wiringAccessoriesItemMechanismAssociation);
                await UserDialogs.AlertAsync(AppResources.DetailScreenAlertUncompatibilityPlateMissingMessage, AppResources.DetailScreenAlertUncompatibilityPlateMissingTitle);
                await NavigationService.Close(this, null);
                return;
            }

            // Backlight is cleared only when the plate function actually changes and the new one
            // cannot take a backlight in this range and mounting type; the product id is reset to
            // 0 with the flag.
            if (currentPlateItem.IsBacklightSelected && currentPlateItem.IdPlateFunction != newPlateFunction.Id && !_wiringAccessoriesService.IsBacklightAvailable(newPlateFunction.Id, currentPlateItem.IdWiringAccessoriesRange, currentPlateItem.MountingType))
            {
                currentPlateItem.IsBacklightSelected = false;
                currentPlateItem.IdBacklightProduct = 0;
            }

            currentPlateItem.IdPlateFunction = newPlateFunction.Id;

            // Plate texture kept when valid for the new function. Then the rocker texture is kept
            // silently if it equals the origin plate's, kept with a warning if valid for the moved
            // mechanism, and otherwise reset to the range default. An invalid plate texture resets
            // both textures to the range defaults.
            if (_wiringAccessoriesService.IsPlateTextureAvailable(currentPlateItem.IdWiringAccessoriesRange, currentPlateItem.IdPlateTexture, newPlateFunction.Id))
            {
                if (_plateFunctionItem.IdRockerTexture == currentPlateItem.IdRockerTexture)
                {
                    //nothing to do here, plateitem was made like this
                }
                else if (_wiringAccessoriesService.IsRockerTextureAvailable(currentPlateItem.IdWiringAccessoriesRange, currentPlateItem.IdRockerTexture, currentMechanism.Id))
                {
                    var alertMessage = AppResources.DetailScreenAlertUncompatibilityGangColorMessage;
                    await UserDialogs.AlertAsync(alertMessage, AppResources.DetailScreenAlertUncompatibilityGangColorTitle);
                }
                else
                {
                    await UserDialogs.AlertAsync(AppResources.DetailScreenAlertUncompatibilityGangDefaultColorMessage, AppResources.DetailScreenAlertUncompatibilityGangColorTitle);
                    var currentWiringAccessorieRange = GetWiringAccessoriesRange(currentPlateItem.IdWiringAccessoriesRange);

                    currentPlateItem.IdRockerTexture = currentWiringAccessorieRange.IdTextureRockerDefault;
                }
            }
            else
            {
                await UserDialogs.AlertAsync(AppResources.DetailScreenAlertUncompatibilityPlateColorMessage, AppResources.DetailScreenAlertUncompatibilityPlateColorTitle);
                var currentWiringAccessorieRange = GetWiringAccessoriesRange(currentPlateItem.IdWiringAccessoriesRange);

                currentPlateItem.IdPlateTexture = currentWiringAccessorieRange.IdTexturePlateDefault;
                currentPlateItem.IdRockerTexture = currentWiringAccessorieRange.IdTextureRockerDefault;
            }

            // The plate goes back the way plates arrive: stored in the navigation parameter
            // service, with only its id in the result.
            await NavigationService.Close(this, new GangMovingResult { IdPlateFunctionItem = _navigationParameterService.AddParameter(currentPlateItem) });
        }

        /// <summary>
        /// Passes Rooms[_initialRoomIndex] as the first room and the shown room as the second to
        /// MoveMechanismToRoomAsync; a null GangItem does nothing.
        /// </summary>
        private async Task AddGangToNewRoomFunctionItem()
        {
            var currentGang = GangItem;

            if (currentGang == null)
            {
                return;
            }

            var destinationRoom = Rooms.ElementAt(_initialRoomIndex);
            var sourceRoom = CurrentRoom;

            var addGangToNewRoom = true;

            // Outside the shown room's range the user is asked whether to continue; answering no
            // leaves both rooms unchanged.
            if (!_wiringAccessoriesService.IsMechanismFunctionInRange(currentGang.MechanismFunction.Id, sourceRoom.IdWiringAccessoriesRange))
            {
                addGangToNewRoom = await UserDialogs.ConfirmAsync(AppResources.DetailsScreenMechanismNotInRangeContinueMoveQuestion, AppResources.DetailsScreenUnavailableMechanism, AppResources.GlobalYes, AppResources.GlobalNo);
            }

            if (!addGangToNewRoom)
            {
                return;
            }

            // Uses the association held by GangItem, not the one resolved in Prepare.
            await _wiringAccessoriesService.MoveMechanismToRoomAsync(destinationRoom, sourceRoom, currentGang.WiringAccessoriesItemMechanismAssociation);
        }

        /// <summary>
        /// Returns the plate holding the gang, or null when refused. Only newPlate = true creates a
        /// plate; with false, plateFunctionItem stays null and the method returns null after the
        /// gang checks.
        /// </summary>
        private async Task<IPlateFunctionItem> AddGangToNewPlatefunctionItemAsync(bool newPlate = false)
        {
            IPlateFunctionItem plateFunctionItem = null;
            var currentGang = GangItem;

            if (currentGang == null)
            {
                return null;
            }

            // Alone mechanisms cannot be put on a new plate.
            if (currentGang.MechanismFunction.MechanismFunctionType == MechanismFunctionType.Alone)
            {
                await UserDialogs.AlertAsync(AppResources.DetailScreenAlertIsAlonMechanism);
                return null;
            }

            PlateItemViewModel currentPlate = null;

            if (newPlate)
            {
                // The range check runs before the plate is created, so a refusal here leaves no
                // plate behind.
                if (!_wiringAccessoriesService.IsMechanismFunctionInRange(currentGang.MechanismFunction.Id, CurrentRoom.IdWiringAccessoriesRange))
                {
                    await UserDialogs.AlertAsync(AppResources.DetailsScreenMechanismNotInRange, AppResources.DetailsScreenUnavailableMechanism);
                    return null;
                }

                plateFunctionItem = _wiringAccessoriesService.AddNewSimplePlate(CurrentRoom);
            }

            if (plateFunctionItem == null || currentGang == null)
            {
                return null;
            }

            // Evaluated before the gang is added, unlike the same check in OnValidateAsync.
            var multipleMechanisms = plateFunctionItem.WiringAccessoriesItemMechanismAssociations.Any(association => association.Children.Any());

            if (multipleMechanisms)
            {
                // Already present as a top-level association or as a child of a group: return null
                // without adding it twice.
                var alreadyInList = false;
                foreach (var plateAssiociation in plateFunctionItem.WiringAccessoriesItemMechanismAssociations)
                {
                    if (plateAssiociation.Children != null)
                    {
                        if (plateAssiociation.Children.Any(item => item.IdWiringAccessoriesItemMechanismAssociation.Equals(currentGang.WiringAccessoriesItemMechanismAssociation.IdWiringAccessoriesItemMechanismAssociation)))
                        {
                            alreadyInList = true;
                            continue;
                        }
                    }
                    if (plateAssiociation.Equals(currentGang.WiringAccessoriesItemMechanismAssociation))
                    {
                        alreadyInList = true;
                    }
                }

                if (alreadyInList)
                {
                    return null;
                }

                plateFunctionItem.WiringAccessoriesItemMechanismAssociations.Add(currentGang.WiringAccessoriesItemMechanismAssociation);
            }
            else
            {
                if (plateFunctionItem.WiringAccessoriesItemMechanismAssociations.Contains(currentGang.WiringAccessoriesItemMechanismAssociation))
                {
                    return null;
                }

                plateFunctionItem.WiringAccessoriesItemMechanismAssociations.Add(currentGang.WiringAccessoriesItemMechanismAssociation);
            }

            IPlateFunction newPlateFunction = null;

            // Same plate function choice as in OnValidateAsync.
            if (multipleMechanisms && _wiringAccessoriesService.DoesPlateContainMechanismsReplaceableByMultipleMechanisms(plateFunctionItem))
            {
                var computedPlateItem = _wiringAccessoriesService.TryComputePlateForMultipleMechanisms(plateFunctionItem, multipleMechanisms, false);
                if (computedPlateItem != null)
                {
                    newPlateFunction = _plateFunctionRepository.FindById(computedPlateItem.IdPlateFunction);
                    plateFunctionItem.WiringAccessoriesItemMechanismAssociations = computedPlateItem.WiringAccessoriesItemMechanismAssociations;
                }
            }
            else
            {
                var numberOfMechanisms = _wiringAccessoriesService.GetMechanismsSizeFromPlate(plateFunctionItem);
                var currentPlateFunction = GetPlateFunction(plateFunctionItem);
                newPlateFunction = _wiringAccessoriesService.GetPlateFunctionAvailable(numberOfMechanisms, currentPlateFunction.PlateOrientationType, currentPlateFunction.PlateLayoutType, plateFunctionItem.IdWiringAccessoriesRange);
            }

            if (newPlateFunction == null)
            {
                // Rollback; a new plate is also removed from the room so it is not left behind
                // holding no gang.
                plateFunctionItem.WiringAccessoriesItemMechanismAssociations.Remove(currentGang.WiringAccessoriesItemMechanismAssociation);

                if (newPlate)
                {
                    CurrentRoom.PlateFunctionItems.Remove(plateFunctionItem);
                    await UserDialogs.AlertAsync(AppResources.DetailsScreenCouldNotAddPlateInRange, AppResources.DetailScreenAlertUncompatibilityPlateMissingTitle);
                }
                else
                {
                    await UserDialogs.AlertAsync(AppResources.DetailScreenAlertUncompatibilityPlateMissingMessage, AppResources.DetailScreenAlertUncompatibilityPlateMissingTitle);
                }

                return null;
            }

            // Same backlight rule as in OnValidateAsync.
            if (plateFunctionItem.IsBacklightSelected && plateFunctionItem.IdPlateFunction != newPlateFunction.Id && !_wiringAccessoriesService.IsBacklightAvailable(newPlateFunction.Id, plateFunctionItem.IdWiringAccessoriesRange, plateFunctionItem.MountingType))
            {
                plateFunctionItem.IsBacklightSelected = false;
                plateFunctionItem.IdBacklightProduct = 0;
            }

            plateFunctionItem.IdPlateFunction = newPlateFunction.Id;

            // Same texture rules as in OnValidateAsync, except the rocker is compared with the
            // gang's own plate, and the gang is relinked to the new plate in the first two
            // branches.
            if (_wiringAccessoriesService.IsPlateTextureAvailable(plateFunctionItem.IdWiringAccessoriesRange, plateFunctionItem.IdPlateTexture, newPlateFunction.Id))
            {
                if (currentGang.PlateFunctionItem.IdRockerTexture == plateFunctionItem.IdRockerTexture)
                {
                    //nothing to do here, plateitem was made like this
                    currentGang.PlateFunctionItem = plateFunctionItem;
                }
                else if (_wiringAccessoriesService.IsRockerTextureAvailable(plateFunctionItem.IdWiringAccessoriesRange, plateFunctionItem.IdRockerTexture, currentGang.MechanismFunction.Id))
                {
                    // The warning text differs for a new plate and an existing one.
                    var alertMessage = newPlate ? AppResources.DetailScreenAlertUncompatibilityGangColorNewPlateMessage : AppResources.DetailScreenAlertUncompatibilityGangColorMessage;
                    await UserDialogs.AlertAsync(alertMessage, AppResources.DetailScreenAlertUncompatibilityGangColorTitle);
                    currentGang.PlateFunctionItem = plateFunctionItem;
                }
                else
                {
                    await UserDialogs.AlertAsync(AppResources.DetailScreenAlertUncompatibilityGangDefaultColorMessage, AppResources.DetailScreenAlertUncompatibilityGangColorTitle);

                    var currentWiringAccessorieRange = GetWiringAccessoriesRange(plateFunctionItem.IdWiringAccessoriesRange);

                    plateFunctionItem.IdRockerTexture = currentWiringAccessorieRange.IdTextureRockerDefault;
                }
            }
            else
            {
                await UserDialogs.AlertAsync(AppResources.DetailScreenAlertUncompatibilityPlateColorMessage, AppResources.DetailScreenAlertUncompatibilityPlateColorTitle);

                var currentWiringAccessorieRange = GetWiringAccessoriesRange(plateFunctionItem.IdWiringAccessoriesRange);

                plateFunctionItem.IdPlateTexture = currentWiringAccessorieRange.IdTexturePlateDefault;
                plateFunctionItem.IdRockerTexture = currentWiringAccessorieRange.IdTextureRockerDefault;
            }

            if (currentPlate != null)
            {
                currentPlate.PlateFunction = newPlateFunction;
            }

            // The plate keeps the gang and its recomputed function and textures.
            return plateFunctionItem;
        }
    }
}
