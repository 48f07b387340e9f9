/*
 * A wizard step that lists the wiring accessories categories assigned to wizard page 2, each as a
 * section header followed by its child items as check items, and saves the checked child ids into
 * the project's building unit node. Initialize fills the list in place and pre-checks the children
 * whose ids the node already holds. SelectionChanged toggles a tapped check item. UpdateProject
 * merges the on-screen check state into the node's id list without touching ids that this page
 * does not show.
 */
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Results;
using RenroFen.Services;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Projects.WiringAccessories.Wizard
{
    public class HeatingHotWaterAppliancesViewModel : BaseViewModelResult<EmptyResult>
    {
        private readonly IProjectStateService _projectStateService;
        private readonly IWiringAccessoriesItemRepository _wiringAccessoriesItemRepository;
        private readonly IWiringAccessoriesItemChildrenRepository _wiringAccessoriesItemChildrenRepository;
        private readonly IProjectStructureTreeService _projectStructureTreeService;

        /// <summary>
        /// Starts non-null so Items can be read before Initialize. Initialize fills this same list
        /// instance.
        /// </summary>
        private List<MvxNotifyPropertyChanged> _items = new List<MvxNotifyPropertyChanged>();

        public HeatingHotWaterAppliancesViewModel(
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IProjectStateService projectStateService,
            IWiringAccessoriesItemRepository wiringAccessoriesItemRepository,
            IWiringAccessoriesItemChildrenRepository wiringAccessoriesItemChildrenRepository,
            IAnalyticsService analyticsService,
            IProjectStructureTreeService projectStructureTreeService) : base(navigationService, userDialogs, analyticsService)
        {
            _projectStateService = projectStateService;
            _wiringAccessoriesItemRepository = wiringAccessoriesItemRepository;
            _wiringAccessoriesItemChildrenRepository = wiringAccessoriesItemChildrenRepository;
            _projectStructureTreeService = projectStructureTreeService;
        }

        public List<MvxNotifyPropertyChanged> Items
        {
            get => _items;
            protected set => SetProperty(ref _items, value);
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Clearing first stops a repeated Initialize from duplicating the sections.
            _items.Clear();

            // Keeps only Category items for wizard page 2, sorted by Order, and each one becomes a
            // section header.
            var items = (await _wiringAccessoriesItemRepository.GetAllAsync())
                .Where(item => item.ItemType == WiringAccessoriesItemType.Category &&
                               item.WizardPageNumber == 2)
                .OrderBy(item => item.Order);

            var currentAppliances = _projectStructureTreeService.GetProjectBuildingUnitNode(_projectStateService.Project).WiringAccessoriesOptions;

            foreach (var item in items)
            {
                _items.Add(new GenericSectionItemViewModel
                {
                    Title = item.Label
                });

                var children = _wiringAccessoriesItemChildrenRepository.GetAllChildrenOf(item.Id);

                foreach (var child in children)
                {
                    // When the node has no option list yet, the result is null, and the comparison
                    // with true treats that as unchecked.
                    var isSelected = currentAppliances?.Contains(child.Id);
                    
                    _items.Add(new HomeApplianceItemViewModel
                    {
                        IdWiringAccessoriesItem = child.Id,
                        Label = child.Label,
                        IsSelected = isSelected == true
                    });
                }
            }
        }

        public void SelectionChanged(MvxNotifyPropertyChanged selectedItem)
        {
            // Any other item, such as a section header, is ignored.
            if (selectedItem is GenericCheckItemViewModel genericCheckItemViewModel)
            {
                genericCheckItemViewModel.IsSelected = !genericCheckItemViewModel.IsSelected;
            }
        }

        public void UpdateProject()
        {
            var projectBuildingUnit = _projectStructureTreeService.GetProjectBuildingUnitNode(_projectStateService.Project);

            // Creates the list on the first save so that Contains, Remove and Add have something
            // to work on.
            if (projectBuildingUnit.WiringAccessoriesOptions == null)
                projectBuildingUnit.WiringAccessoriesOptions = new List<int>();

            foreach (var item in _items)
            {
                if (!(item is HomeApplianceItemViewModel radio))
                    continue;

                // Each shown id is first removed and then re-added only if it is checked, while
                // ids from other pages remain. For example, options [3, 7] with item 7 unchecked
                // and item 9 checked on this page become [3, 9].
                if (projectBuildingUnit.WiringAccessoriesOptions.Contains(radio.IdWiringAccessoriesItem))
                    projectBuildingUnit.WiringAccessoriesOptions.Remove(radio.IdWiringAccessoriesItem);

                if(radio.IsSelected)
                    projectBuildingUnit.WiringAccessoriesOptions.Add(radio.IdWiringAccessoriesItem);
            }
        }
    }
}
