/*
 * Builds the home-appliance checklist for the first page of the wiring accessories wizard and
 * writes the user's choices back to the project. Initialize reads page-1 catalog items, adds a
 * header for each one and a checkable row for each of its children. When the project has no rooms
 * yet, rows are preset from catalog default quantities; otherwise they are preset from the ids
 * already stored on the project's building unit node. SelectionChanged flips rows as the user taps
 * them, and UpdateProject must run afterwards to sync the stored id list with the rows' states.
 */
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using System.Collections.Generic;

namespace RenroFen.ViewModels.Projects.WiringAccessories.Wizard
{
    public class HomeAppliancesViewModel : BaseViewModelResult<EmptyResult>
    {
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectStateService _projectStateService;
        private readonly IWiringAccessoriesItemRepository _wiringAccessoriesItemRepository;
        private readonly IWiringAccessoriesItemChildrenRepository _wiringAccessoriesItemChildrenRepository;
        private readonly IProjectRoomService _projectRoomService;
        private readonly IProjectStructureTreeService _projectStructureTreeService;

        /// <summary>
        /// Flat list of section headers and appliance rows in display order. Initialize fills it in
        /// place, so it is cleared first to avoid duplicate rows if initialization runs again.
        /// </summary>
        private List<MvxNotifyPropertyChanged> _items = new List<MvxNotifyPropertyChanged>();
        public HomeAppliancesViewModel(
			IMvxNavigationService navigationService, 
			IUserDialogs userDialogs,
			ICurrentProjectService currentProjectService,
			IProjectStateService projectStateService,
			IWiringAccessoriesItemRepository wiringAccessoriesItemRepository,
			IWiringAccessoriesItemChildrenRepository wiringAccessoriesItemChildrenRepository,
			IAnalyticsService analyticsService,
			IProjectRoomService projectRoomService,
			IProjectStructureTreeService projectStructureTreeService) 
			: base(navigationService, userDialogs, analyticsService)
        {
            _currentProjectService = currentProjectService;
            _projectStateService = projectStateService;
            _wiringAccessoriesItemRepository = wiringAccessoriesItemRepository;
            _wiringAccessoriesItemChildrenRepository = wiringAccessoriesItemChildrenRepository;
            _projectRoomService = projectRoomService;
            _projectStructureTreeService = projectStructureTreeService;
        }

        public List<MvxNotifyPropertyChanged> Items
        {
            get { return _items; }
            protected set { SetProperty(ref _items, value); }
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            _items.Clear();

            // Only entries of type Item on wizard page 1 become section headers; their children
            // are fetched separately by section id.
            var sections = (await _wiringAccessoriesItemRepository.GetAllAsync()).Where(item => item.ItemType == WiringAccessoriesItemType.Item && item.WizardPageNumber == 1).OrderBy(item => item.Order);

			var userOptions = _projectStructureTreeService.GetProjectBuildingUnitNode(_projectStateService.Project).WiringAccessoriesOptions;
            // A project without rooms counts as a first pass through the wizard, so saved options
            // are ignored in favour of catalog defaults.
            var firstTime = !_projectRoomService.GetRooms(_projectStateService.Project).Any();

            foreach (var section in sections)
            {
	            _items.Add(new GenericSectionItemViewModel() { Title = section.Label });

				foreach (var child in _wiringAccessoriesItemChildrenRepository.GetAllChildrenOf(section.Id))
				{
					
					var quantity = false;
	                if (firstTime)
	                {
		                // A child is preselected when its catalog default quantity for this
		                // section is above zero; e.g. 0 leaves it unchecked, 2 checks it.
		                quantity = _wiringAccessoriesItemChildrenRepository.GetDefaultQuantity(section.Id, child.Id) > 0;
	                }
	                else
	                {
						// A null options list, meaning nothing saved yet, leaves every row
						// unchecked.
						quantity = userOptions?.Contains(child.Id) ?? false;
                    }

					_items.Add(new HomeApplianceItemViewModel()
					{
						IdWiringAccessoriesItem = child.Id,
						Label = child.Label,
						IsSelected = quantity
					});
                }
            }
        }

        public void SelectionChanged(MvxNotifyPropertyChanged selectedItem)
        {
            // Items that are not a GenericCheckItemViewModel are ignored.
            if (selectedItem is GenericCheckItemViewModel item)
            {
                item.IsSelected = !item.IsSelected;
            }
        }

        public void UpdateProject()
        {
	        var projectBuildingUnit = _projectStructureTreeService.GetProjectBuildingUnitNode(_projectStateService.Project);

			// The list is created on demand so the Contains, Remove and Add calls below never run
			// on null.
			if (projectBuildingUnit.WiringAccessoriesOptions == null)
	        {
		        projectBuildingUnit.WiringAccessoriesOptions = new List<int>();
	        }

            foreach (var item in _items)
            {
					if (item is HomeApplianceItemViewModel concreteItem)
					{
						// Removing the id before conditionally re-adding it keeps a selected row's
						// id from being added twice on repeated calls and drops an unselected
						// row's id. Ids of items not shown on this page are left alone.
						if (projectBuildingUnit.WiringAccessoriesOptions.Contains(concreteItem.IdWiringAccessoriesItem))
						{
							projectBuildingUnit.WiringAccessoriesOptions.Remove(concreteItem.IdWiringAccessoriesItem);
						}

						if (concreteItem.IsSelected)
						{
							projectBuildingUnit.WiringAccessoriesOptions.Add(concreteItem.IdWiringAccessoriesItem);
						}
                }
            }
        }
    }
}
