/*
 * Shows a distribution board's household trunking as a grid of layout cells built from stored
 * coordinates, lets the user drag cells to reorder them, and writes the new coordinates back to
 * the distribution board node when a drag ends. Prepare must run before Initialize, because
 * Initialize sizes the grid and builds the filter list from the trunking product that Prepare
 * loads. Filter items offer sibling trunkings of the same mounting type, width and column count;
 * picking one replaces the trunking material in the current project. Accessory toggles add or
 * remove accessories on that material, and a frame accessory can first ask to remove enclosure
 * doors and locks. The project is saved when the view disappears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Message.Portable.Resources;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels
{
    public class ComplementsHouseholdTrunkingDetailsViewModel : BaseNavigationViewModel<HouseholdTrunkingDetailsParameter, EmptyResult>
    {
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectService _projectService;
        private readonly IProjectStateService _projectStateService;
        private readonly IHouseholdTrunkingRuleCheckerService _ruleCheckerService;
        private readonly IProductRepository _productRepository;

        private MvxObservableCollection<HouseholdTrunkingLayoutItemViewModel> _layoutItems;
        private bool _isRuleInfringed;
        private string _infringedRuleMessage;
        /// <summary>
        /// Cached answer to whether the project has enclosure doors; null until first computed, and
        /// set to false once the user agrees to remove them.
        /// </summary>
        private bool? _hasDoorToRemove;

        /// <summary>
        /// One entry per stored coordinate, in coordinate order; an entry is null when the
        /// repository returned no product for that id.
        /// </summary>
        private List<IProduct> _productsToLayout;
        private IProduct _trunkingProduct;

        private MvxObservableCollection<HouseholdTrunkingFilterItemViewModel> _filterItems = new MvxObservableCollection<HouseholdTrunkingFilterItemViewModel>();
        private ICommand _dragChangedCommand;
        private ICommand _dragEndedCommand;
        private MvxObservableCollection<HouseholdTrunkingAccessoryItemViewModel> _options = new MvxObservableCollection<HouseholdTrunkingAccessoryItemViewModel>();
        private ICommand _filterSelectedCommand;
        private ICommand _accessorySelectedCommand;
        

        public ComplementsHouseholdTrunkingDetailsViewModel(IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            ICurrentProjectService currentProjectService,
            IProjectService projectService,
            IProjectStateService projectStateService,
            IHouseholdTrunkingRuleCheckerService householdTrunkingRuleCheckerService,
            IProductRepository productRepository,
            IAnalyticsService analyticsService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _layoutItems = new MvxObservableCollection<HouseholdTrunkingLayoutItemViewModel>();

            _currentProjectService = currentProjectService;
            _projectService = projectService;
            _projectStateService = projectStateService;
            _ruleCheckerService = householdTrunkingRuleCheckerService;
            _productRepository = productRepository;

            _productsToLayout = new List<IProduct>();
        }

        /// <summary>
        /// Read from the product loaded in Prepare, so it is only meaningful after Prepare has run.
        /// </summary>
        public int LayoutColumnCount => _trunkingProduct.NumberColumn;
        /// <summary>
        /// Set in Initialize to the number of stored coordinates, not the number of distinct rows;
        /// it is the divisor that turns a cell index back into column and row when saving.
        /// </summary>
        public int LayoutRowCount { get; set; }

        public bool IsRuleInfringed
        {
            get => _isRuleInfringed;
            set => SetProperty(ref _isRuleInfringed, value);
        }

        public string InfringedRuleMessage
        {
            get => _infringedRuleMessage;
            set => SetProperty(ref _infringedRuleMessage, value);
        }

        public MvxObservableCollection<HouseholdTrunkingLayoutItemViewModel> LayoutItems
        {
            get => _layoutItems;
            set => SetProperty(ref _layoutItems, value);
        }

        public MvxObservableCollection<HouseholdTrunkingAccessoryItemViewModel> Options => _options;
        public string ViewTitle { get; private set; }
        public TrunkingMountingType MountingType { get; private set; }

        public MvxObservableCollection<HouseholdTrunkingFilterItemViewModel> FilterItems => _filterItems;

        public string HouseholdTrunkingFilterTitle { get; private set; }
        public string HouseholdTrunkingAccessoryTitle => AppResources.HouseholdTrunkingAccessoryTitle;

        public ICommand DragChangedCommand
        {
            get => _dragChangedCommand;
            set => SetProperty(ref _dragChangedCommand, value);
        }

        public ICommand DragEndedCommand
        {
            get => _dragEndedCommand;
            set => SetProperty(ref _dragEndedCommand, value);
        }

        public ICommand FilterSelectedCommand
        {
            get => _filterSelectedCommand;
            set => SetProperty(ref _filterSelectedCommand, value);
        }

        public ICommand AccessorySelectedCommand
        {
            get => _accessorySelectedCommand;
            set => SetProperty(ref _accessorySelectedCommand, value);
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            // Persists the project state, including the coordinates rewritten after each drag.
            _projectService.SaveProjectAsync(_projectStateService.Project);
        }

        protected override void SetupCommands()
        {
            DragChangedCommand = new MvxCommand<Tuple<int, int>>(OnDragChangedCommand, CanExecute);
            DragEndedCommand = new MvxCommand(OnDragEndedCommand, CanExecute);
            FilterSelectedCommand = new MvxCommand<HouseholdTrunkingFilterItemViewModel>(OnFilterSelectedCommand, CanExecute);
            AccessorySelectedCommand = new MvxAsyncCommand<HouseholdTrunkingAccessoryItemViewModel>(HandleAccessoryCheckedAsync, CanExecute);
            base.SetupCommands();
        }

        public override Task Initialize()
        {
            // Emptying the cells first keeps a repeated Initialize from appending a second copy of
            // the grid.
            _layoutItems.Clear();
            if (_projectStateService.DistributionBoardNode.HouseholdTrunkingCoordinates == null)
            {
                // Coordinates are generated only when the node has none yet, so a layout saved
                // earlier is kept.
                _projectService.GenerateHouseholdTrunkingCoordinates(_projectStateService.DistributionBoardNode);
            }

            var householdTrunkingCoordinates = _projectStateService.DistributionBoardNode.HouseholdTrunkingCoordinates;
            var distinctProducts = _productRepository.FindByIds(householdTrunkingCoordinates.Select(h => h.IdProduct));

            // The repository returns each product once; this maps every coordinate back to its
            // product so the list lines up with the coordinates.
            _productsToLayout.AddRange(householdTrunkingCoordinates.Select(h => distinctProducts.FirstOrDefault(p => p.Id == h.IdProduct)));

            LayoutRowCount = householdTrunkingCoordinates.Count();
            // Cells are added column by column, so a cell's index is column * LayoutRowCount +
            // row; with 3 rows, column 1 row 2 lands at index 5.
            // SaveNewHouseholdTrunkingCoordinates relies on this order.
            for (var column = 0; column < LayoutColumnCount; column++)
            {
                for (var row = 0; row < LayoutRowCount; row++)
                {
                    var householdTrunkingCoordinate = householdTrunkingCoordinates.FirstOrDefault(e =>
                        e.Row == row && e.Column == column);

                    // A grid position with no coordinate becomes an empty cell with no product and
                    // order 0.
                    if (householdTrunkingCoordinate == null)
                    {
                        _layoutItems.Add(new HouseholdTrunkingLayoutItemViewModel(null, 0));
                    }
                    else
                    {
                        var product = _productsToLayout.FirstOrDefault(e => e != null && e.Id == householdTrunkingCoordinate.IdProduct);
                        _layoutItems.Add(new HouseholdTrunkingLayoutItemViewModel(product, householdTrunkingCoordinate.Index));
                    }
                }
            }

            // Rules are checked on the freshly built grid; the accessory list is filled only when
            // the current trunking appears among the filter items.
            CheckRules();
            var trunking = InitializeFilterItems();

            if (trunking != null)
            {
                UpdateAccessoriesList(trunking);
            }
            return base.Initialize();
        }

        private void CheckRules()
        {
            // Remembers whether an earlier check failed, because only then can cells still carry a
            // stale infringement flag.
            var hadInfringedMessage = InfringedRuleMessage != null;

            var productsList = LayoutItems.Select(item => item.Product).ToList();
            // The checker receives the products in cell order, with null for empty cells, together
            // with the column count it needs to interpret that order.
            var infringment = _ruleCheckerService.CheckRules(productsList, LayoutColumnCount);
            var infringmentItemIndex = -1;
            if (infringment != null)
            {
                IsRuleInfringed = true;
                InfringedRuleMessage = infringment.InfringmentMessage;
                infringmentItemIndex = infringment.InfringmentItemIndex;
                // An index of -1 means a rule is broken but no single cell is blamed.
                if (infringmentItemIndex != -1)
                {
                    LayoutItems[infringmentItemIndex].IsRuleInfringed = true;
                }
            }
            else
            {
                IsRuleInfringed = false;
                InfringedRuleMessage = null;
            }

            // After an earlier failure, every flag is reset so that only the newly blamed cell, or
            // none, stays marked.
            if (hadInfringedMessage)
            {
                var hasRuleInfringedItem = infringmentItemIndex >= 0 ? LayoutItems[infringmentItemIndex] : null;
                foreach (var item in LayoutItems)
                {
                    item.IsRuleInfringed = item == hasRuleInfringedItem;
                }
            }
        }

        private IProduct InitializeFilterItems()
        {
            // Stays null if the current trunking is not among the filtered siblings, in which case
            // no filter item is preselected.
            IProduct trunking = null;

            var availableTrunkings = _productRepository.GetListOfHouseholdTrunkings(_trunkingProduct)
                .Where(product => product.TrunkingMountingType == MountingType
                                  && product.Width == _trunkingProduct.Width
                                  && product.NumberColumn == _trunkingProduct.NumberColumn);

            // Box trunkings are ordered by lid count, then by the shipment-optimized flag with
            // false first; every other mounting type is ordered by height.
            if (MountingType == TrunkingMountingType.Box)
            {
                availableTrunkings = availableTrunkings
                    .OrderBy(product => product.TrunkingNumberLid)
                    .ThenBy(product => product.IsTrunkingShipmentOptimized);
            }
            else
            {
                availableTrunkings = availableTrunkings
                    .OrderBy(product => product.Height);
            }

            foreach (var product in availableTrunkings)
            {
                var filterItem = new HouseholdTrunkingFilterItemViewModel(product);

                // Marks the filter item for the trunking being edited and returns its product so
                // Initialize can load its accessories.
                if (product.Id == _trunkingProduct.Id)
                {
                    filterItem.IsSelected = true;
                    trunking = product;
                }

                _filterItems.Add(filterItem);
            }

            return trunking;
        }

        public override void Prepare(HouseholdTrunkingDetailsParameter parameter)
        {
            _trunkingProduct = _productRepository.FindById(parameter.Id);
            ViewTitle = parameter.TrunkingLabel;
            MountingType = parameter.TrunkingMountingType;
            // Frame trunkings are filtered by height; every other mounting type is filtered by
            // lid.
            HouseholdTrunkingFilterTitle = MountingType == TrunkingMountingType.Frame
                ? AppResources.HouseholdTrunkingHeightTitle
                : AppResources.HouseholdTrunkingLidTitle;
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            _layoutItems?.Clear();
            // After this, LayoutItems returns null, so nothing should read the grid once the view
            // is destroyed.
            _layoutItems = null;
            FilterItems.Clear();
            Options.Clear();
            base.ViewDestroy();
        }

        /// <summary>
        /// Rebuilds the accessory list for the given trunking and preselects every accessory
        /// already attached to the project's first trunking material.
        /// </summary>
        private void UpdateAccessoriesList(IProduct trunking)
        {
            _options.Clear();
            var accessories = _productRepository.GetAccessoriesForProduct(trunking);

            var currentTrunkingMaterial =
                _currentProjectService.CurrentProjectModel.Materials.FirstOrDefault(materialModel =>
                    materialModel.Product.IsTrunking);

            foreach (var option in accessories)
            {
                var accessoryItemViewModel = new HouseholdTrunkingAccessoryItemViewModel(option);

                // An accessory is matched to the material's accessories by product id.
                if (currentTrunkingMaterial != null && currentTrunkingMaterial.Accessories.FirstOrDefault(
                        accessory
                            => accessory.IdProduct == option.Id) != null)
                {
                    accessoryItemViewModel.IsSelected = true;
                }

                _options.Add(accessoryItemViewModel);
            }
        }

        /// <summary>
        /// Item1 is the source index and Item2 the target; only the target is bounds-checked. The
        /// cells move live during the drag, while rules and coordinates wait for the drag to end.
        /// </summary>
        private void OnDragChangedCommand(Tuple<int, int> item)
        {
            if (item.Item2 <= LayoutItems.Count() - 1 && item.Item2 >= 0)
            {
                LayoutItems.Move(item.Item1, item.Item2);
            }
        }

        private void OnDragEndedCommand()
        {
            // Rules are checked on the final order, and the coordinates are then rebuilt from that
            // same order.
            CheckRules();
            SaveNewHouseholdTrunkingCoordinates();
        }

        /// <summary>
        /// Moves the selection to the chosen filter item and swaps the project's trunking material
        /// for the chosen product, keeping the old accessories the new product also offers.
        /// </summary>
        private void OnFilterSelectedCommand(HouseholdTrunkingFilterItemViewModel filterItem)
        {
            // Captured before removal so its accessories can still be read after the material
            // leaves the project.
            var currentTrunkingMaterial =
                _currentProjectService.CurrentProjectModel.Materials.FirstOrDefault(materialModel =>
                    materialModel.Product.IsTrunking);

            var currentTrunkingItem = FilterItems.FirstOrDefault(item => item.IsSelected);
            if (currentTrunkingItem != null)
            {
                currentTrunkingItem.IsSelected = false;
            }

            filterItem.IsSelected = true;

            var originalProductAccessories = _productRepository.GetAccessoriesForProduct(filterItem.FilterProduct);

            _currentProjectService.CurrentProjectModel.RemoveMaterial(currentTrunkingMaterial);

            var newMaterial =
                _projectService.AddProductToMaterialList(_currentProjectService.CurrentProjectModel,
                    filterItem.FilterProduct);
            
            // Only accessories whose product id appears in the new product's accessory list are
            // copied; if the old material had A and B and the new product offers B and C, only B
            // is kept.
            foreach (var accessory in currentTrunkingMaterial.Accessories)
            {
                var matchingProduct = originalProductAccessories.FirstOrDefault(option => option.Id == accessory.IdProduct);
                if (matchingProduct != null)
                {
                    newMaterial.AddAccessory(accessory);
                }
            }

            // Rebuilds the options for the new product, which preselects the accessories copied
            // above.
            UpdateAccessoriesList(filterItem.FilterProduct);
        }

        private async Task HandleAccessoryCheckedAsync(HouseholdTrunkingAccessoryItemViewModel accessoryItemViewModel)
        {
            // The selection is flipped first, so IsSelected holds the state the user asked for,
            // and it is reverted below if a frame is refused.
            accessoryItemViewModel.IsSelected = !accessoryItemViewModel.IsSelected;

            var currentTrunkingMaterial =
                _currentProjectService.CurrentProjectModel.Materials.FirstOrDefault(materialModel =>
                    materialModel.Product.IsTrunking);

            if (accessoryItemViewModel.IsSelected)
            {
                // A non-frame accessory is added at once; a frame accessory is added only after
                // ConfirmDoorsAndLocksRemovalAsync agrees.
                var isCurrentOptionAFrame = accessoryItemViewModel.AccessoryProduct.IsTrunkingFrame;
                var canAddAccessory = !isCurrentOptionAFrame;
                if (isCurrentOptionAFrame)
                {
                    var trunkingFrameReference = accessoryItemViewModel.AccessoryProduct.Reference;

                    canAddAccessory = await ConfirmDoorsAndLocksRemovalAsync(trunkingFrameReference);
                    
                    if (!canAddAccessory)
                    {
                        accessoryItemViewModel.IsSelected = false;
                    }
                }

                if (canAddAccessory)
                {
                    currentTrunkingMaterial.AddAccessory(accessoryItemViewModel.AccessoryProduct);
                }
            }
            else
            {
                // Deselecting removes the first attached accessory with the same product id.
                currentTrunkingMaterial.RemoveAccessory(currentTrunkingMaterial.Accessories.FirstOrDefault(
                    accessory
                        => accessory.IdProduct == accessoryItemViewModel.AccessoryProduct.Id));
            }
        }

        /// <summary>
        /// Returns true when the frame can be added: either no enclosure carries a door, or the
        /// user agreed to remove all doors and locks.
        /// </summary>
        private async Task<bool> ConfirmDoorsAndLocksRemovalAsync(string trunkingFrameReference)
        {
            // The door scan runs once per view model; later calls reuse the cached answer.
            if (!_hasDoorToRemove.HasValue)
            {
                var materials = _currentProjectService.CurrentProjectModel.Materials;
                // Counts only non-communication enclosures whose accessories include a full or
                // transparent door.
                _hasDoorToRemove = materials.Any(m =>
                    m != null && m.Product.IsEnclosure && !m.Product.IsCommunicationBox && m.Accessories.Any(a =>
                        a.Product.IsDoorFull || a.Product.IsDoorTransparent));
            }

            if (!_hasDoorToRemove.Value)
            {
                return true;
            }

            var message = string.Format(AppResources.HouseholdTrunkingFrameEnclosureDoorConfirmation,
                trunkingFrameReference);
            var confirmationResult = await UserDialogs.ConfirmAsync(message,
                okText: AppResources.GlobalYes,
                cancelText: AppResources.GlobalNo);

            if (confirmationResult)
            {
                _currentProjectService.RemoveAllDoorsFromCurrentProject();
                _currentProjectService.RemoveAllLocksFromCurrentProject();
                // Once the doors are removed, later frame selections go through without asking
                // again.
                _hasDoorToRemove = false;
                return true;
            }

            // On refusal the cache stays true, so the next frame selection asks again.
            return false;
        }

        /// <summary>
        /// Replaces the node's coordinate list with one built from the current cell order; empty
        /// cells produce no coordinate.
        /// </summary>
        private void SaveNewHouseholdTrunkingCoordinates()
        {
            var householdTrunkingCoordinates = new List<IHouseholdTrunkingCoordinate>();

            for (var i = 0; i < LayoutItems.Count; i++)
            {
                // Reverses the column-major order used in Initialize: with LayoutRowCount 3, index
                // 5 gives column 5 / 3 = 1 and row 5 - 3 * 1 = 2.
                var column = i / LayoutRowCount;
                var row = i - LayoutRowCount * column;

                if (LayoutItems[i].Product != null)
                {
                    householdTrunkingCoordinates.Add(new DataLayer.Storage.Installation.HouseholdTrunkingCoordinate
                    {
                        IdProduct = LayoutItems[i].Product.Id,
                        Row = row,
                        Column = column,
                        Index = LayoutItems[i].SameTypeOrder
                    });
                }
            }

            _projectStateService.DistributionBoardNode.HouseholdTrunkingCoordinates = householdTrunkingCoordinates;
        }
    }
}
