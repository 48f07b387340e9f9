/*
 * Drives the wizard step where the user chooses how many rooms of each location type the project
 * has, and turns increases into new Room records. InitializeAsync groups catalog locations under
 * section headers. When the project already has rooms, it seeds each row's quantity and minimum
 * with the existing count. CanGoNextAsync blocks moving on until some row is above zero, and
 * Terminate adds only the rooms beyond each minimum, using the catalog's default wiring
 * accessories range. Both read Items, which InitializeAsync must set first.
 */
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Installation;
using Message.Portable.Resources;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using System.Collections.Generic;
using Diacritics;
using MvvmCross;

namespace RenroFen.ViewModels.Projects.WiringAccessories.Wizard
{
    public class RoomsViewModel : BaseViewModelResult<EmptyResult>
    {
        /// <summary>
        /// Upper bound given to every room row as its MaximumQuantity.
        /// </summary>
        public const int ConstantMaximumNumberOfRoomsPerType = 25;

        private readonly ICurrentProjectService _currentProjectService;
        private readonly ILocationGroupRepository _locationGroupRepository;
        private readonly IComfortLevelItemQuantityLocationRepository _comfortLevelItemQuantityLocationRepository;
        private readonly IWiringAccessoriesRangeRepository _wiringAccessoriesRangeRepository;
        private readonly IProjectRoomService _projectRoomService;
        private readonly IProjectStateService _projectStateService;

        public RoomsViewModel(
			IMvxNavigationService navigationService, 
			IUserDialogs userDialogs,
			ICurrentProjectService currentProjectService,
			ILocationGroupRepository locationGroupRepository,
			IComfortLevelItemQuantityLocationRepository comfortLevelItemQuantityLocationRepository,
			IWiringAccessoriesRangeRepository wiringAccessoriesRangeRepository,
			IAnalyticsService analyticsService,
			IProjectRoomService projectRoomService,
			IProjectStateService projectStateService) : base(navigationService, userDialogs, analyticsService)
        {
            _currentProjectService = currentProjectService;
            _locationGroupRepository = locationGroupRepository;
            _comfortLevelItemQuantityLocationRepository = comfortLevelItemQuantityLocationRepository;
            _wiringAccessoriesRangeRepository = wiringAccessoriesRangeRepository;
            _projectRoomService = projectRoomService;
            _projectStateService = projectStateService;
        }

        public List<MvxNotifyPropertyChanged> Items { get; private set; }

		public async Task<bool> CanGoNextAsync()
        {
	        // OfType skips section headers, so only room rows count; e.g. with all rows at 0 the
	        // alert is shown and false is returned.
	        if (!Items.OfType<RoomItemViewModel>().Any(room => room.Quantity > 0))
	        {
				await this.UserDialogs.AlertAsync(AppResources.RoomsScreenMinimumQuantityMessage);
		        return false;
	        }

	        return true;
        }

		public async Task InitializeAsync()
        {
			var rooms = new List<MvxNotifyPropertyChanged>();

	        var sections = (await _locationGroupRepository.GetAllAsync()).Where(l => l.LocationGroupType == LocationGroupType.Item).OrderBy(group => group.Order);

	        foreach (var section in sections)
	        {
		        rooms.Add(new GenericSectionItemViewModel() { Title = section.Label });

		        foreach (var location in _locationGroupRepository.GetLocations(section.Id))
		        {
			        // Rows are built through the IoC container so their own constructor
			        // dependencies are injected.
			        var item = Mvx.IoCProvider.IoCConstruct<RoomItemViewModel>();
			        item.IdLocation = location.Id;
			        item.Label = location.Label;
			        // Only Physical locations get this flag set; Terminate copies it onto each
			        // Room it creates.
			        item.AreTexturesAppliedOnlyForVisiblePlates = location.LocationType == LocationType.Physical;
			        item.MaximumQuantity = ConstantMaximumNumberOfRoomsPerType;

			        // The null-conditional guard treats a null room list like an empty one,
			        // leaving quantity and minimum at their defaults.
			        if (_projectRoomService.GetRooms(_projectStateService.Project)?.Any() ?? false)
			        {
				        var count = _projectRoomService.GetRooms(_projectStateService.Project).Count(room => room.IdLocation == location.Id);
				       
				        item.Quantity = count;
				        // Using the existing count as the minimum means Terminate only adds rooms
				        // for the increase; e.g. 2 existing rooms raised to 4 yields exactly 2 new
				        // ones.
				        item.MinimumQuantity = count;
			        }
			        
					rooms.Add(item);
				}
            }

	        Items = rooms;
		}

        public void SelectionChanged(MvxNotifyPropertyChanged selectedItem)
        {
 
        }

		public void Terminate()
		{
			// May be null. Every field read from it below then falls back to -1 ids, Flush
			// mounting and French product type.
			var defaultWiringAccessoriesRange = _wiringAccessoriesRangeRepository.GetDefaultWiringAccessoriesRange();

			// Rows at or below their minimum create nothing, so this step only adds rooms and
			// never removes existing ones.
			foreach (var item in Items.OfType<RoomItemViewModel>().Where(room => room.Quantity > room.MinimumQuantity))
			{
				// A single new room of a previously empty type keeps the bare label, or an empty
				// name if the label is null, with index 1.
				if (item.MinimumQuantity == 0 && item.Quantity == 1)
				{
					_projectRoomService.AddRoom(_projectStateService.Project, new Room()
					{
						IdLocation = item.IdLocation,
						Name = item.Label ?? "",
						Index = 1,
						IdPlateTexture = defaultWiringAccessoriesRange?.IdTexturePlateDefault ?? -1,
						IdRockerTexture = defaultWiringAccessoriesRange?.IdTextureRockerDefault ?? -1,
						IdWiringAccessoriesRange = defaultWiringAccessoriesRange?.Id ?? -1,
						MountingType = defaultWiringAccessoriesRange?.AvailableMountingTypes.HasFlag(MountingType.Surface) == true ? MountingType.Surface : MountingType.Flush,
						ProductType = defaultWiringAccessoriesRange?.AvailableProductTypes.HasFlag(WiringAccessoriesProductType.American) == true ? WiringAccessoriesProductType.American : WiringAccessoriesProductType.French,
						AreTexturesAppliedOnlyForVisiblePlates = item.AreTexturesAppliedOnlyForVisiblePlates
					});
				}
				else
				{
					// Indices continue after the existing rooms. With minimum 2 and quantity 4, i
					// runs 2 and 3, creating rooms suffixed 3 and 4 at indices 3 and 4. With
					// minimum 0, the first room (i = 0) gets the bare label.
					for (int i = item.MinimumQuantity; i < item.Quantity; i++)
					{
						_projectRoomService.AddRoom(_projectStateService.Project, new Room()
						{
							IdLocation = item.IdLocation,
							Name = i == 0 ? item.Label : $"{item.Label} {(i + 1)}",
							Index = i + 1,
							IdPlateTexture = defaultWiringAccessoriesRange?.IdTexturePlateDefault ?? -1,
							IdRockerTexture = defaultWiringAccessoriesRange?.IdTextureRockerDefault ?? -1,
							IdWiringAccessoriesRange = defaultWiringAccessoriesRange?.Id ?? -1,
							MountingType = defaultWiringAccessoriesRange?.AvailableMountingTypes.HasFlag(MountingType.Surface) == true ? MountingType.Surface : MountingType.Flush,
							ProductType = defaultWiringAccessoriesRange?.AvailableProductTypes.HasFlag(WiringAccessoriesProductType.American) == true ? WiringAccessoriesProductType.American : WiringAccessoriesProductType.French,
							AreTexturesAppliedOnlyForVisiblePlates = item.AreTexturesAppliedOnlyForVisiblePlates
						});
					}
				}
				
			}
		}

		public override void ViewAppeared()
		{
			base.ViewAppeared();

			// Records a view under the fixed event name Rooms each time the view appears.
			AnalyticsService.TrackEvent("Rooms");
		}

	}
}
