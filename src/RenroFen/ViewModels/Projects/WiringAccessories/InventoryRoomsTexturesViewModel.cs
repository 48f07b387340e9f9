/*
 * Shows a checklist of the current project's rooms so the user can pick several, then returns the
 * picked rooms to the caller. Prepare resolves the current room and the already selected rooms
 * from ids held by the navigation parameter service. Initialize turns every project room into a
 * check item, pre-checking those selected rooms. Tapping an item toggles its check, and validating
 * stores the checked rooms under a new id and closes the screen with that id as its result.
 */
using Acr.UserDialogs;
using DataLayer.Portable.Installation;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace RenroFen.ViewModels.Projects.WiringAccessories
{
    public class InventoryRoomsTexturesViewModel : BaseNavigationViewModel<RoomsTexturesParameter, RoomsTexturesResult>
    {
        private readonly ICurrentProjectService _currentProjectService;
        private readonly INavigationParameterService _navigationParameterService;
        private readonly IProjectRoomService _projectRoomService;
        private readonly IProjectStateService _projectStateService;

        /// <summary>
        /// When true, the current room's item is built disabled, so OnItemSelected will not toggle
        /// it.
        /// </summary>
        private bool _isRoomLevel;

        /// <summary>
        /// Set only in Prepare; Initialize compares each room to it with == to add the label suffix
        /// and emphasis.
        /// </summary>
        private IRoom _currentRoom;

        /// <summary>
        /// Rooms whose items start checked; Initialize tests each project room against it with
        /// Contains.
        /// </summary>
        private IEnumerable<IRoom> _selectedRooms;

        private ObservableCollection<GenericCheckItemViewModel> _items;

        private ICommand _itemSelectedCommand;

        private ICommand _validateCommand;

        public InventoryRoomsTexturesViewModel
        (
            IMvxLogProvider logProvider,

            IMvxNavigationService navigationService,

            IUserDialogs userDialogs,

            IAnalyticsService analyticsService,

            ICurrentProjectService currentProjectService,

            INavigationParameterService navigationParameterService,

            IProjectRoomService projectRoomService,

            IProjectStateService projectStateService
        )
        : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _currentProjectService = currentProjectService;
            _navigationParameterService = navigationParameterService;
            _projectRoomService = projectRoomService;
            _projectStateService = projectStateService;
        }

        public string Title => AppResources.RoomsTexturesScreenTitle;

        public ObservableCollection<GenericCheckItemViewModel> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        public bool IsRoomLevel
        {
            get => _isRoomLevel;
            set => SetProperty(ref _isRoomLevel, value);
        }

        public ICommand ItemSelectedCommand
        {
            get => _itemSelectedCommand;
            set => SetProperty(ref _itemSelectedCommand, value);
        }

        public ICommand ValidateCommand
        {
            get => _validateCommand;
            set => SetProperty(ref _validateCommand, value);
        }

        /// <summary>
        /// Runs before Initialize and receives ids rather than rooms, so both room values are
        /// looked up in the navigation parameter service. With a null parameter, nothing is set and
        /// the fields keep their defaults.
        /// </summary>
        public override void Prepare(RoomsTexturesParameter parameter)
        {
            if (parameter != null)
            {
                IsRoomLevel = parameter.IsRoomLevel;

                _currentRoom = _navigationParameterService.GetAndRemoveParameter<IRoom>(parameter.IdCurrentRoom);
                _selectedRooms = _navigationParameterService.GetAndRemoveParameter<IEnumerable<IRoom>>(parameter.IdSelectedRooms);
            }
        }

        public override Task Initialize()
        {
            var items = new List<GenericCheckItemViewModel>();

            // For example, with IsRoomLevel true and current room Kitchen, the Kitchen item gets
            // the current-room suffix, is emphasized and disabled, while every other room stays
            // enabled and is checked only if it is in _selectedRooms.
            items.AddRange(_projectRoomService.GetRooms(_projectStateService.Project).Select(room =>
                new GenericCheckItemViewModel<IRoom>
                {
                    Tag = room,
                    Label = _currentRoom == room ? room.Name + " (" + AppResources.RoomsTexturesScreenCurrentRoom + ")" : room.Name,
                    IsSelected = _selectedRooms.Contains(room),
                    IsEmphasized = _currentRoom == room,
                    IsEnabled = !IsRoomLevel || _currentRoom != room
                }));

            Items = new ObservableCollection<GenericCheckItemViewModel>(items);

            return Task.CompletedTask;
        }

        protected override void SetupCommands()
        {
            // Both commands share CanExecute from the base class.
            ItemSelectedCommand = new MvxCommand<GenericCheckItemViewModel>(OnItemSelected, CanExecute);

            ValidateCommand = new MvxAsyncCommand(OnValidateCommandAsync, CanExecute);

            base.SetupCommands();
        }

        private void OnItemSelected(GenericCheckItemViewModel item)
        {
            // Items that are not room items, and disabled room items, are left unchanged.
            if ((item as GenericCheckItemViewModel<IRoom>)?.IsEnabled == true)
            {
                item.IsSelected = !item.IsSelected;
            }
        }

        private async Task OnValidateCommandAsync()
        {
            // This is a deferred LINQ query over Items, passed to AddParameter without being
            // turned into a list.
            var rooms = Items.OfType<GenericCheckItemViewModel<IRoom>>().Where(item => item.IsSelected).Select(item => item.Tag);

            var idSelectedRooms = _navigationParameterService.AddParameter(rooms);

            // The caller gets only the id and must read the rooms back from the navigation
            // parameter service.
            await NavigationService.Close(this, new RoomsTexturesResult { IdSelectedRooms = idSelectedRooms });
        }
    }
}
