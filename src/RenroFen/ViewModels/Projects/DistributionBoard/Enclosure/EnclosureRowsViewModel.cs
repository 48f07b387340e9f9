/*
 * Lists the possible ways of splitting the current distribution board's enclosures into rows, and
 * saves the one the user picks. Initialize asks the enclosure computing service for row
 * permutations, groups them by total row count under header items, and preselects the entry whose
 * label matches the board's current layout. Choosing a row item rebuilds the project's enclosures
 * from the catalog for that permutation, then recomputes the control panel, door items, locks and
 * trunking coordinates, saves the project and closes the view. Every lookup goes through the
 * distribution board node held by the project state service and the current project model.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Installation;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Models;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Projects.DistributionBoard.Enclosure
{
    public class EnclosureRowsViewModel : BaseNavigationViewModelResult<EmptyResult>
    {
        #region Properties

        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectService _projectService;
        private readonly IProjectStateService _projectStateService;
        private readonly IEnclosureService _enclosureService;
        private readonly IProductRepository _productRepository;

        private ObservableCollection<MvxNotifyPropertyChanged> _items;
        public ObservableCollection<MvxNotifyPropertyChanged> Items
        {
            get
            {
                return _items;
            }
            set
            {
                SetProperty(ref _items, value);
            }
        }

        private ICommand _itemSelectedCommand;
        public ICommand ItemSelectedCommand
        {
            get
            {
                // Created lazily on first read, so bindings always get the same command instance.
                _itemSelectedCommand = _itemSelectedCommand ?? new MvxAsyncCommand<MvxNotifyPropertyChanged>(DoItemSelectedCommandAsync);

                return _itemSelectedCommand;
            }
        }

        #endregion

        #region Constructor

        public EnclosureRowsViewModel(IMvxLogProvider logProvider,
                              IMvxNavigationService navigationService,
                              IUserDialogs userDialogs,
                              ICurrentProjectService currentProjectService,
                              IProjectService projectService,
                              IProjectStateService projectStateService,
                              IEnclosureService enclosureService,
                              IProductRepository productRepository,
                              IAnalyticsService analyticsService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _currentProjectService = currentProjectService;
            _projectService = projectService;
            _projectStateService = projectStateService;
            _enclosureService = enclosureService;
            _productRepository = productRepository;
        }

        #endregion

        #region Initialization

        public override Task Initialize()
        {
            var projectModel = _currentProjectService.CurrentProjectModel;
            var selectedNumberRow = GetSelectedNumberRow();

            var proposedPermutations = _enclosureService.EnclosureComputingService.ComputeEnclosures(null);
            var rowItems = new List<MvxNotifyPropertyChanged>();

            // Permutations with the same total row count share a group, and groups run in
            // ascending total. For example, [3,2] and [2,3] both sum to 5 and come after a lone
            // [4].
            var permutationGroups = proposedPermutations.GroupBy(p => p.Sum()).OrderBy(group => group.Key);
            foreach (var permutationGroup in permutationGroups)
            {
                // We should add row group item only if the selected dis board have some enclosure
                if (_enclosureService.GetComputedEnclosures(_projectStateService.DistributionBoardNode)
                                     .Any())
                {
                    // The header is inserted before its group's permutations. It carries the
                    // board's computed enclosure count and the group's total row count.
                    rowItems.Add(new EnclosureRowGroupItemViewModel
                    {
                        EnclosuresNumber = _enclosureService.GetComputedEnclosures(_projectStateService.DistributionBoardNode)
                                                            .Count(),
                        RowsNumber = permutationGroup.Key
                    });
                }

                rowItems.AddRange(permutationGroup.Select(permutation => new EnclosureRowItemViewModel
                {
                    Label = EnclosuresRowsPermutation.CreateLabel(permutation)
                }));
            }

            // Only row items are compared, so group headers are skipped. If no label matches,
            // nothing is preselected.
            var rowItem = rowItems.OfType<EnclosureRowItemViewModel>()
                                  .FirstOrDefault(item => item.Label == selectedNumberRow);

            if (rowItem != null)
            {
                rowItem.IsSelected = true;
            }

            // The list is built first and assigned once, so the view gets a single Items change
            // instead of one notification per item.
            Items = new ObservableCollection<MvxNotifyPropertyChanged>(rowItems);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns the project's saved permutation label when it is a valid user choice and still
        /// matches the row counts of the computed enclosures. Otherwise it builds a label from the
        /// computed enclosures' row counts, in their current order.
        /// </summary>
        string GetSelectedNumberRow()
        {
            var enclosuresRowsPermutation = _currentProjectService.CurrentProjectModel.EnclosuresRowsPermutation;

            if (enclosuresRowsPermutation != null && enclosuresRowsPermutation.IsValidUserChoice)
            {
                var computedRowNumbers = _enclosureService.GetComputedEnclosures(_projectStateService.DistributionBoardNode)
                                                          .Select(enclosure => enclosure.NumberRow);

                if (enclosuresRowsPermutation.HasSameRowsNumbers(computedRowNumbers))
                {
                    return enclosuresRowsPermutation.Label;
                }
            }

            // For example, computed enclosures with 3 and 2 rows give the label CreateLabel
            // produces for the sequence 3, 2.
            return EnclosuresRowsPermutation.CreateLabel(from product in _enclosureService.GetComputedEnclosures(_projectStateService.DistributionBoardNode)
                                                         select product.NumberRow);
        }

        #endregion

        #region Actions

        /// <summary>
        /// Only row items act on selection, so header items are ignored. The view closes only after
        /// the save has completed.
        /// </summary>
        async Task DoItemSelectedCommandAsync(MvxNotifyPropertyChanged selectedItem)
        {
            if (selectedItem is EnclosureRowItemViewModel rowItem)
            {
                await SaveProjectForNewPermutationAsync(rowItem.Label);

                await OnCloseCommandAsync();
            }
        }

        /// <summary>
        /// The steps run in a fixed order. The door type is read first, then the enclosures are
        /// replaced. Only after that are the control panel, door items, locks and trunking
        /// coordinates recomputed, and the project is saved last.
        /// </summary>
        async Task SaveProjectForNewPermutationAsync(string selectedLabel)
        {
            // Compute modules per row
            var enclosureComputingService = _enclosureService.EnclosureComputingService;
            var permutation = new EnclosuresRowsPermutation(selectedLabel);
            var currentProject = _currentProjectService.CurrentProjectModel;

            var selectedEnclosure = _enclosureService.GetFirstEnclosureOf(_projectStateService.DistributionBoardNode);
            // The catalog is narrowed to the family and sub-family of the board's first enclosure,
            // so replacements come from the same range.
            var availableEnclosures = _productRepository.GetListOfEnclosures(selectedEnclosure.EnclosureFamilyRange,
                                                                             selectedEnclosure.IdSubEnclosureFamilyRange);
            var modulesPerRow = _enclosureService.GetModulePerRailCount(_projectStateService.DistributionBoardNode);
            // Keeps only enclosures whose modules per row equal the board's rail width. The
            // decimal division keeps fractions: with modulesPerRow 12, a 36-module 3-row enclosure
            // gives 12 and is kept, while a 25-module 2-row one gives 12.5 and is dropped.
            var enclosures = (from selectedEnclosure1 in availableEnclosures
                              where selectedEnclosure1.NumberModule / (decimal) selectedEnclosure1.NumberRow == modulesPerRow
                              select selectedEnclosure1).ToList();

            // Fill data according to the current permutation
            var filteredEnclosures = (from rowNumber in permutation.RowsPerEnclosureArray
                                      select enclosures.FirstOrDefault(selectedEnclosure1 => selectedEnclosure1.NumberRow == rowNumber)).ToList();

            // We should reset the door type before changing computed enclosures
            var doorType = enclosureComputingService.GetDistributionEnclosureDoorType(currentProject);
            if (_currentProjectService.IsCommunicationBoxUsed && System.Diagnostics.Debugger.IsAttached)
            {
                System.Diagnostics.Debugger.Break();
            }

            // START: Update project with new enclosure values
            _currentProjectService.SetComputedEnclosures(currentProject, filteredEnclosures, permutation);

            // The control panel is rebuilt from the project's default control panel, because the
            // enclosures it belongs to have just changed.
            enclosureComputingService.ComputeNewControlPanel(currentProject,
                                                              enclosureComputingService.GetDefaultControlPanel(currentProject));
            enclosureComputingService.ComputeNewDoorCapableItems(currentProject, doorType);

            // With no door, null is passed, so no lock product is computed.
            var doorLockProduct = doorType == DoorType.NoDoor ? null : enclosureComputingService.GetDefaultLock();
            enclosureComputingService.ComputeNewLocks(doorLockProduct);

            // Trunking coordinates depend on the enclosure layout, so they are regenerated before
            // the project is saved.
            _projectService.GenerateHouseholdTrunkingCoordinates(_projectStateService.DistributionBoardNode);
            // END

            await _projectService.SaveProjectAsync(_projectStateService.Project);
        }

        #endregion
    }
}
