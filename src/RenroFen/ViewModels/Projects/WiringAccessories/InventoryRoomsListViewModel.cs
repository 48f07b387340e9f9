/*
 * Lets the user reorder a project's rooms, move them between building levels, and save the result.
 * Initialize builds one flat Items list in which each building-level header is followed by its
 * rooms, or by a grayed "no room" label when it has none. A room's level is read from the nearest
 * header above it. The drag start, change and end commands move rows inside that list and keep the
 * placeholders consistent. OnDragBuildingLevelCommand ends a drag by opening a picker of levels
 * instead. Validate writes the header order back to the project's level ids, assigns each room the
 * level of its header, stores the rooms in list order and saves.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Options;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Extensions;
using Message.Portable.Resources;

namespace RenroFen.ViewModels.Projects.WiringAccessories
{
    public class InventoryRoomsListViewModel : BaseViewModelResult<EmptyResult>
    {
        private readonly IProjectService _projectService;
        private readonly IProjectStateService _projectStateService;
        private readonly IBuildingLevelRepository _buildingLevelRepository;
        private readonly IProjectRoomService _projectRoomService;
        private readonly IProjectStructureTreeService _projectStructureTreeService;

        #region Properties

        /// <summary>
        /// Mixed rows: BuildingLevelItemViewModel headers, RoomOrderItemViewModel rooms and
        /// GenericLabelItemViewModel "no room" placeholders. Section membership is purely
        /// positional, so every insert or move must keep each room below the header it belongs to.
        /// </summary>
        private ObservableCollection<MvxNotifyPropertyChanged> _items;
        public ObservableCollection<MvxNotifyPropertyChanged> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        /// <summary>
        /// Index the dragged room occupied after the last applied move; it is the source index for
        /// the next Items.Move call and is reset to 0 when the drag ends.
        /// </summary>
        private int _draggingPreviousIndex;
        public int DraggingPreviousIndex
        {
            get => _draggingPreviousIndex;
            set => SetProperty(ref _draggingPreviousIndex, value);
        }

        /// <summary>
        /// Row where the current drag began; set at drag start and reset to 0 at drag end.
        /// </summary>
        private int _draggingInitialIndex;
        public int DraggingInitialIndex
        {
            get => _draggingInitialIndex;
            set => SetProperty(ref _draggingInitialIndex, value);
        }

        /// <summary>
        /// Actual index of the dragged room after the last move. This can differ from the requested
        /// row because placeholders are inserted or removed after each move.
        /// </summary>
        private int _draggingDestinationIndex;
        public int DraggingDestinationIndex
        {
            get => _draggingDestinationIndex;
            set => SetProperty(ref _draggingDestinationIndex, value);
        }

        /// <summary>
        /// True from drag start until drag end.
        /// </summary>
        private bool _isDraggingToBuildingLevelEnabled;
        public bool IsDraggingToBuildingLevelEnabled
        {
            get => _isDraggingToBuildingLevelEnabled;
            set => SetProperty(ref _isDraggingToBuildingLevelEnabled, value);
        }

        /// <summary>
        /// Set only by OnDragBuildingLevelCommand, so that DoOnDragEndedCommandAsync opens the
        /// level picker instead of just finishing the drag; cleared again at the end of that call.
        /// </summary>
        public bool DraggingToBuildingLevel { get; set; }

        /// <summary>
        /// Row the view is asked to show; set to the moved room's new index after a move through
        /// the level picker.
        /// </summary>
        private int _itemRowToDisplay;
        public int ItemRowToDisplay
        {
            get => _itemRowToDisplay;
            set => SetProperty(ref _itemRowToDisplay, value);
        }

        /// <summary>
        /// Room currently being dragged, or null when no drag is in progress; the drag end handler
        /// returns early on null.
        /// </summary>
        private RoomOrderItemViewModel _draggingItemViewModel;
        public RoomOrderItemViewModel DraggingItemViewModel
        {
            get => _draggingItemViewModel;
            set => SetProperty(ref _draggingItemViewModel, value);
        }

        #endregion

        #region Commands

        private MvxAsyncCommand _validateCommand;
        public MvxAsyncCommand ValidateCommand => _validateCommand ??= new MvxAsyncCommand(OnValidateCommand);


        private MvxAsyncCommand _onDragBuildingLevelCommand;
        /// <summary>
        /// Ends the current drag through the level picker path rather than a plain drop.
        /// </summary>
        public MvxAsyncCommand OnDragBuildingLevelCommand => _onDragBuildingLevelCommand ??= new MvxAsyncCommand(DoOnDragBuildingLevelCommandAsync);


        private MvxCommand<DragItemViewModel<RoomOrderItemViewModel>> _onDragStartedCommand;
        public MvxCommand<DragItemViewModel<RoomOrderItemViewModel>> OnDragStartedCommand => _onDragStartedCommand ??= new MvxCommand<DragItemViewModel<RoomOrderItemViewModel>>(DoOnDragStartedCommand);

        private MvxCommand<DragItemViewModel<RoomOrderItemViewModel>> _onDragChangedCommand;
        public MvxCommand<DragItemViewModel<RoomOrderItemViewModel>> OnDragChangedCommand => _onDragChangedCommand ??= new MvxCommand<DragItemViewModel<RoomOrderItemViewModel>>(DoOnDragChangedCommand);

        private MvxAsyncCommand _onDragEndedCommand;
        public MvxAsyncCommand OnDragEndedCommand => _onDragEndedCommand ??= new MvxAsyncCommand(DoOnDragEndedCommandAsync);

        #endregion

        public InventoryRoomsListViewModel(IMvxNavigationService navigationService, IUserDialogs userDialogs, IProjectService projectService, IProjectStateService projectStateService, IBuildingLevelRepository buildingLevelRepository, IAnalyticsService analyticsService, IProjectRoomService projectRoomService, IProjectStructureTreeService projectStructureTreeService) : base(navigationService, userDialogs, analyticsService)
        {
            _projectService = projectService;
            _projectStateService = projectStateService;
            _buildingLevelRepository = buildingLevelRepository;
            _projectRoomService = projectRoomService;
            _projectStructureTreeService = projectStructureTreeService;
        }

        #region Overrides of BaseViewModel

        /// <summary>
        /// Reads the level ids from the project's building unit node. With levels, it emits a
        /// header per id in that order, each followed by its section. Without levels, it emits only
        /// the rooms, so no header exists until a move through the picker creates one. Items is
        /// assigned once at the end, so the view receives the full list in a single change.
        /// </summary>
        public override Task Initialize()
        {
            var items = new ObservableCollection<MvxNotifyPropertyChanged>();

            var rooms = _projectRoomService.GetRooms(_projectStateService.Project).ToList();
            var buildingLevelIds = _projectStructureTreeService.GetProjectBuildingUnitNode(_projectStateService.Project).BuildingLevelIds;
            if (buildingLevelIds != null && buildingLevelIds.Any())
            {
                foreach (var buildingLevelId in buildingLevelIds)
                {
                    var buildingLevel = _buildingLevelRepository.FindById(buildingLevelId);
                    // Each header is given the drag change and end commands, but not the start
                    // command, so only room rows can begin a drag.
                    items.Add(new BuildingLevelItemViewModel { Title = buildingLevel.Label, Tag = buildingLevel, OnDragChangedCommand = OnDragChangedCommand, OnDragEndedCommand = OnDragEndedCommand });
                    AddRoomsForBuildingLevel(items, rooms, buildingLevelId, buildingLevelIds);
                }
            }
            else
            {
                AddRooms(items, rooms);
            }

            Items = items;

            return Task.CompletedTask;
        }


        public override void ViewAppeared()
        {
            base.ViewAppeared();
        }

        #endregion

        private void AddRooms(ObservableCollection<MvxNotifyPropertyChanged> items, IList<IRoom> rooms)
        {
            foreach (var room in rooms)
            {
                var roomOrderItemViewModel = new RoomOrderItemViewModel { Label = room.Name, Room = room, OnDragStartedCommand = OnDragStartedCommand, OnDragChangedCommand = OnDragChangedCommand, OnDragEndedCommand = OnDragEndedCommand };
                items.Add(roomOrderItemViewModel);
            }
        }

        /// <summary>
        /// An empty section gets a placeholder row. The drag code relies on this: each header is
        /// followed by either a room or a placeholder.
        /// </summary>
        private void AddRoomsForBuildingLevel(ObservableCollection<MvxNotifyPropertyChanged> items, IList<IRoom> rooms, int idBuildingLevel, IList<int> buildingLevelIds)
        {
            // Rooms whose level id is none of the project's levels are listed under the first
            // level, so SetRooms, which saves only the rooms shown, keeps them with that level.
            var roomsForBuildingLevel = rooms.Where(room => room.IdBuildingLevel == idBuildingLevel || idBuildingLevel == buildingLevelIds.First() && buildingLevelIds.All(id => id != room.IdBuildingLevel)).ToList();
            if (roomsForBuildingLevel.Any())
            {
                AddRooms(items, roomsForBuildingLevel);
            }
            else
            {
                items.Add(CreateNoRoomItem());
            }
        }

        /// <summary>
        /// Nearest-header rules are applied only when at least one header exists. Without headers,
        /// only the room order is saved. Navigation closes this view model only after the save
        /// completes.
        /// </summary>
        private async Task OnValidateCommand()
        {
            var items = Items.OfType<BuildingLevelItemViewModel>();

            if (items.Any())
            {
                // The level order in the list becomes the project's level order, including headers
                // added during this session through the picker.
                _projectStructureTreeService.GetProjectBuildingUnitNode(_projectStateService.Project).BuildingLevelIds = items.Select(item => item.Tag.Id).ToList();

                Items.OfType<RoomOrderItemViewModel>().ForEach(item =>
                {
                    // GetBuildingLevelItemForRoom is never null here because Initialize and the
                    // drag handlers keep row 0 a header whenever headers exist.
                    item.Room.IdBuildingLevel = GetBuildingLevelItemForRoom(item).Tag.Id;
                });
            }

            // save project with new order
            _projectRoomService.SetRooms(_projectStateService.Project, Items.OfType<RoomOrderItemViewModel>().Select(item => item.Room).ToList());
            await _projectService.SaveProjectAsync(_projectStateService.Project);

            await NavigationService.Close(this);
        }

        /// <summary>
        /// Sets the flag before delegating, since DoOnDragEndedCommandAsync chooses the picker path
        /// from it.
        /// </summary>
        private async Task DoOnDragBuildingLevelCommandAsync()
        {
            DraggingToBuildingLevel = true;

            await DoOnDragEndedCommandAsync();
        }

        private void DoOnDragStartedCommand(DragItemViewModel<RoomOrderItemViewModel> dragItemViewModel)
        {
            var roomItem = dragItemViewModel.DraggingItemViewModel;
            if (roomItem == null)
            {
                return;
            }

            // The origin header is captured before any move. The picker uses it to preselect the
            // current level, and MoveRoomToBuildingLevel uses it to put a placeholder back if the
            // origin section ends up empty. It is null when the list has no headers.
            _buildingLevelItemOfRoom = GetBuildingLevelItemForRoom(roomItem);

            DraggingInitialIndex = dragItemViewModel.DraggingRowIndex;
            DraggingPreviousIndex = dragItemViewModel.DraggingRowIndex;
            IsDraggingToBuildingLevelEnabled = true;
            DraggingItemViewModel = roomItem;
            DraggingItemViewModel.IsDragging = true;

            // Applies the starting row at once, so state is consistent even if no change event
            // follows.
            DoOnDragChangedCommand(dragItemViewModel);
        }

        /// <summary>
        /// Moves the dragged room to the requested row and then repairs the placeholders of every
        /// section. Example: A, r, B, placeholder; dragging r to row 3 gives A, B, placeholder, r.
        /// A now needs a placeholder (A, placeholder, B, placeholder, r), and B's placeholder is
        /// removed because B has r, giving A, placeholder, B, r and a destination index of 3.
        /// </summary>
        private void DoOnDragChangedCommand(DragItemViewModel<RoomOrderItemViewModel> dragItemViewModel)
        {
            var step = dragItemViewModel.DraggingRowIndex;

            // Row 0 is refused when the list starts with a header, because a room there would
            // belong to no level.
            if (step == 0 && Items.FirstOrDefault() is BuildingLevelItemViewModel)
            {
                return;
            }

            if (step != DraggingPreviousIndex && step >= 0)
            {
                Items.Move(DraggingPreviousIndex, step);

                // The header list is copied first because the calls below insert into and remove
                // from Items while it is iterated. The add check runs before the remove check for
                // each header.
                foreach (var buildingLevelItem in Items.OfType<BuildingLevelItemViewModel>().ToList())
                {
                    CheckAndAddNoRoomItem(buildingLevelItem);
                    CheckAndRemoveNoRoomItem(buildingLevelItem);
                }

                // The index is read back from Items rather than taken from step, because
                // placeholder changes can shift the room's row by one.
                var destinationIndex = Items.IndexOf(DraggingItemViewModel);
                DraggingDestinationIndex = destinationIndex;
                DraggingPreviousIndex = destinationIndex;
            }
        }

        /// <summary>
        /// Finishes a drag. On the picker path, it also moves the room to the chosen level. It then
        /// resets all drag state, and after a picker move it asks the view to scroll to the room.
        /// </summary>
        private async Task DoOnDragEndedCommandAsync()
        {
            var roomItem = DraggingItemViewModel;
            if (roomItem == null)
            {
                return;
            }

            DraggingItemViewModel.IsDragging = false;

            if (DraggingToBuildingLevel)
            {
                var buildingLevels = await _buildingLevelRepository.GetAllAsync();

                // Highest Level among the Floor headers currently shown, or 0 when there are none.
                var lastFloor = Items.OfType<BuildingLevelItemViewModel>().Where(genericSectionItemViewModel => genericSectionItemViewModel.Tag.BuildingLevelType == BuildingLevelType.Floor).OrderBy(genericSectionItemViewModel => genericSectionItemViewModel.Tag.Level).LastOrDefault();
                var lastFloorLevel = lastFloor?.Tag.Level ?? 0;

                // Non-floor levels are always offered. Floors are offered only up to one above the
                // highest floor shown: with floors 1 and 2 listed, floors up to 3 appear, so
                // floors can only be added one at a time.
                var availableValues = buildingLevels
                    .Where(buildingLevel => buildingLevel.BuildingLevelType != BuildingLevelType.Floor || buildingLevel.BuildingLevelType == BuildingLevelType.Floor && buildingLevel.Level <= lastFloorLevel + 1)
                    .Select(buildingLevel => new ListPickerValueModel()
                    {
                        Value = buildingLevel.Id,
                        Label = buildingLevel.Label,
                        IsSelected = _buildingLevelItemOfRoom?.Tag == buildingLevel
                    });

                var pickedValue = await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(new ListPickerParameter()
                {
                    AvailableValues = availableValues,
                    Title = AppResources.MoveTo,
                    CanUseClose = true,
                    IsSilentModeEnabled = true
                });
                // A null result leaves the room where it is; the drag state is still reset below.
                if (pickedValue != null)
                {
                    var newBuildingLevel = buildingLevels.FirstOrDefault(buildingLevel => buildingLevel.Id == pickedValue.Value);

                    if (Items.OfType<BuildingLevelItemViewModel>().Any())
                    {
                        MoveRoomToBuildingLevel(roomItem, newBuildingLevel);
                    }
                    else
                    {
                        // With no headers in the list, a header for the first level of type Normal
                        // is inserted at row 0. The existing flat rooms then fall under it, and
                        // MoveRoomToBuildingLevel finds at least one header.
                        var ligIndoorBuildingLevel = buildingLevels.FirstOrDefault(buildingLevel => buildingLevel.BuildingLevelType == BuildingLevelType.Normal);
                        var ligIndoorBuildingLevelItem = new BuildingLevelItemViewModel { Title = ligIndoorBuildingLevel.Label, Tag = ligIndoorBuildingLevel, OnDragChangedCommand = OnDragChangedCommand, OnDragEndedCommand = OnDragEndedCommand };

                        Items.Insert(0, ligIndoorBuildingLevelItem);

                        MoveRoomToBuildingLevel(roomItem, newBuildingLevel);
                    }
                }
            }

            IsDraggingToBuildingLevelEnabled = false;
            DraggingItemViewModel = null;

            DraggingDestinationIndex = 0;
            DraggingPreviousIndex = 0;
            DraggingInitialIndex = 0;

            // Scroll to new item
            if (DraggingToBuildingLevel)
            {
                DraggingToBuildingLevel = false;

                // The index is read after the move because the picker path may have inserted
                // headers and removed placeholders.
                ItemRowToDisplay = Items.IndexOf(roomItem);
            }
        }

        /// <summary>
        /// Header above the dragged room at drag start; null when the list has no headers.
        /// </summary>
        private BuildingLevelItemViewModel _buildingLevelItemOfRoom;
        /// <summary>
        /// Returns the last header before the room in list order, which is the header of the room's
        /// section, or null if none precedes it.
        /// </summary>
        private BuildingLevelItemViewModel GetBuildingLevelItemForRoom(RoomOrderItemViewModel roomItem)
        {
            return Items.TakeWhile(item => item != roomItem).OfType<BuildingLevelItemViewModel>().LastOrDefault();
        }

        /// <summary>
        /// Finds or creates the target header, removes the room, and inserts it as the last row of
        /// the target section, dropping that section's placeholder if it has one.
        /// </summary>
        private void MoveRoomToBuildingLevel(RoomOrderItemViewModel roomItem, IBuildingLevel newBuildingLevel)
        {
            var newBuildingLevelItem = Items.OfType<BuildingLevelItemViewModel>().FirstOrDefault(item => item.Tag.Id == newBuildingLevel.Id);
            if (newBuildingLevelItem == null)
            {
                newBuildingLevelItem = new BuildingLevelItemViewModel { Title = newBuildingLevel.Label, Tag = newBuildingLevel, OnDragChangedCommand = OnDragChangedCommand, OnDragEndedCommand = OnDragEndedCommand };

                // A new header goes after all others when its Order is not smaller than any shown
                // header's Order. Otherwise it goes before the first header whose Order is greater
                // or equal. Both callers arrive with at least one header in Items.
                if (Items.OfType<BuildingLevelItemViewModel>().Max(item => item.Tag.Order) <= newBuildingLevel.Order)
                {
                    Items.Add(newBuildingLevelItem);
                }
                else
                {
                    var newBuildingLevelIndex = Items.IndexOf(Items.OfType<BuildingLevelItemViewModel>().FirstOrDefault(item => item.Tag.Order >= newBuildingLevel.Order));

                    Items.Insert(newBuildingLevelIndex, newBuildingLevelItem);
                }
            }

            Items.Remove(roomItem);

            // If removing the room emptied its original section, that section gets its placeholder
            // back.
            CheckAndAddNoRoomItem(_buildingLevelItemOfRoom);

            // When the target is the last header, its section runs to the end of the list, so the
            // room is appended after dropping a trailing placeholder.
            if (Items.OfType<BuildingLevelItemViewModel>().LastOrDefault().Tag.Id == newBuildingLevel.Id)
            {
                if (Items.LastOrDefault() is GenericLabelItemViewModel)
                {
                    Items.RemoveAt(Items.Count - 1);
                }

                Items.Add(roomItem);
            }
            else
            {
                // Reversing the headers and taking those until the target reaches the header just
                // after the target: for headers A, B, C and target B, this yields C. The room is
                // inserted right before it, at the end of B's section.
                var newBuildingLevelLastRowIndex = Items.IndexOf(Items.OfType<BuildingLevelItemViewModel>().Reverse().TakeWhile(item => item.Tag.Id != newBuildingLevel.Id).LastOrDefault());

                // A row just before the next header that is a placeholder belongs to the target
                // section. It is removed first, and the insert index is shifted back by one to
                // match.
                if (Items[newBuildingLevelLastRowIndex - 1] is GenericLabelItemViewModel)
                {
                    Items.RemoveAt(newBuildingLevelLastRowIndex - 1);
                    newBuildingLevelLastRowIndex--;
                }
                Items.Insert(newBuildingLevelLastRowIndex, roomItem);
            }
        }

        /// <summary>
        /// Adds a placeholder when the header has nothing below it, meaning it is the last row or
        /// is directly followed by another header.
        /// </summary>
        private void CheckAndAddNoRoomItem(BuildingLevelItemViewModel buildingLevelItem)
        {
            if (buildingLevelItem == null)
            {
                return;
            }

            if (buildingLevelItem == Items.LastOrDefault())
            {
                Items.Add(CreateNoRoomItem());
                return;
            }

            var index = Items.IndexOf(buildingLevelItem);

            // Index + 1 exists here because the header was not the last row.
            if (Items.ElementAt(index + 1) is BuildingLevelItemViewModel)
            {
                Items.Insert(index + 1, CreateNoRoomItem());
            }
        }

        /// <summary>
        /// Removes placeholders from a section once it holds at least one room.
        /// </summary>
        private void CheckAndRemoveNoRoomItem(BuildingLevelItemViewModel buildingLevelItem)
        {
            if (buildingLevelItem == null)
            {
                return;
            }

            // The section is the rows after the header up to the next header or the end of the
            // list. It is copied so that removing from Items does not disturb the enumeration.
            var itemsNoBuildingLevel = Items.SkipWhile(item => item != buildingLevelItem).Skip(1).TakeWhile(item => !(item is BuildingLevelItemViewModel)).ToList();
            if (itemsNoBuildingLevel.OfType<RoomOrderItemViewModel>().Any())
            {
                itemsNoBuildingLevel.OfType<GenericLabelItemViewModel>().ForEach(item =>
                {
                    Items.Remove(item);
                });
            }
        }

        private GenericLabelItemViewModel CreateNoRoomItem()
        {
            return new GenericLabelItemViewModel { Text = AppResources.RoomsOverviewViewListOfRoomNoRoom, IsGrayed = true };
        }
    }
}
