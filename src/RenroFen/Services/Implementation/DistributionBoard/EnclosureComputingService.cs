/*
 * Works out which enclosure products a distribution board uses and keeps the dependent items on
 * the project's material list in step with them. These items are control panels, doors, locks and
 * household trunking. Enclosure choice starts from the catalog: GetDefaultEnclosure picks a
 * starting product, and ComputeEnclosures with FindBestPermutationRows splits the board's rail
 * count into a set of enclosures of one family. ComputeDefaultEnclosurePermutation then runs a
 * fixed chain: set enclosures, refresh the control panel, then doors, trunking and locks. The door
 * type and default lock read from the current materials feed the later steps. Project state comes
 * from the lazily resolved current-project and project services, which most methods read and
 * change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Storage.Installation;
using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Models.Factory;

namespace RenroFen.Services.Implementation.DistributionBoard
{
    public class EnclosureComputingService : IEnclosureComputingService
    {
        /// <summary>
        /// Catalog lookups by product id, plus enclosure, control panel and accessory lists; almost
        /// every method depends on it.
        /// </summary>
        private readonly IProductRepository _productRepository;
        private readonly IAccessoryFactory _accessoryFactory;
        private readonly IModelFactory<AccessoryModel, IAccessory> _accessoryModelFactory;
        /// <summary>
        /// Maps an enclosure product id to its multi-column record, which carries rail, column and
        /// module counts and its sub-range.
        /// </summary>
        private readonly IMultiColumnEnclosureProductRepository _multiColumnEnclosureProductRepository;
        private readonly IEnclosureFamilyRangeRepository _enclosureFamilyRangeRepository;
        private readonly IMarketFeatureService _marketFeatureService;
        /// <summary>
        /// Gives the default sub-range and the list of sub-ranges for a family id; used to prefer
        /// default sub-range variants.
        /// </summary>
        private readonly IEnclosureFamilyRangeSubEnclosureFamilyRangeRepository _enclosureFamilyRangeSubEnclosureFamilyRangeRepository;
        /// <summary>
        /// Supplies the distribution board node whose rails and materials drive ComputeEnclosures
        /// and FindBestPermutationProducts.
        /// </summary>
        private readonly IProjectStateService _projectStateService;
        /// <summary>
        /// Wrapped in Lazy so the service is not resolved until the first .Value access, not at
        /// construction.
        /// </summary>
        private readonly Lazy<ICurrentProjectService> _lazyCurrentProjectService;
        private readonly Lazy<IProjectService> _lazyProjectService;

        public EnclosureComputingService(IProductRepository productRepository,
            IAccessoryFactory accessoryFactory,
            IModelFactory<AccessoryModel, IAccessory> accessoryModelFactory,
            IMultiColumnEnclosureProductRepository multiColumnEnclosureProductRepository,
            IEnclosureFamilyRangeRepository enclosureFamilyRangeRepository,
            IMarketFeatureService marketFeatureService,
            IEnclosureFamilyRangeSubEnclosureFamilyRangeRepository enclosureFamilyRangeSubEnclosureFamilyRangeRepository,
            IProjectStateService projectStateService)
        {
            _productRepository = productRepository;
            _accessoryFactory = accessoryFactory;
            _accessoryModelFactory = accessoryModelFactory;
            _multiColumnEnclosureProductRepository = multiColumnEnclosureProductRepository;
            _enclosureFamilyRangeRepository = enclosureFamilyRangeRepository;
            _marketFeatureService = marketFeatureService;
            _enclosureFamilyRangeSubEnclosureFamilyRangeRepository = enclosureFamilyRangeSubEnclosureFamilyRangeRepository;
            _projectStateService = projectStateService;
            // Both project services are resolved on first use, so constructing this service does
            // not need them to be available yet.
            _lazyCurrentProjectService = this.CreateALazyFor<ICurrentProjectService>();
            _lazyProjectService = this.CreateALazyFor<IProjectService>();
        }

        [Obsolete("Starting v4.2.0 use the method with ProjectDistributionBoardNode parameter", false)]
        public IEnumerable<IProduct> GetComputedEnclosures(ProjectModel projectModel)
            => projectModel?.Materials?
                .Select(material => (pair: _productRepository.FindById(material.IdProduct), quantity: material.Quantity))
                .Where(pair => pair.pair.IsEnclosure && !pair.pair.IsCommunicationBox)
                .SelectMany(pair => Enumerable.Repeat(pair.pair, (int) pair.quantity))
            ?? new List<IProduct>();

        /// <summary>
        /// Expands each enclosure material into one entry per unit and leaves out communication
        /// boxes. For example, a material with quantity 2 yields its product twice. A null node or
        /// null materials gives an empty list. Quantity is cast to int, so any fractional part is
        /// dropped.
        /// </summary>
        public IEnumerable<IProduct> GetComputedEnclosures(ProjectDistributionBoardNode distributionBoardNode)
            => distributionBoardNode?.Materials?
                   .Select(material => (pair: _productRepository.FindById(material.IdProduct), quantity: material.Quantity))
                   .Where(pair => pair.pair.IsEnclosure && !pair.pair.IsCommunicationBox)
                   .SelectMany(pair => Enumerable.Repeat(pair.pair, (int) pair.quantity))
               ?? new List<IProduct>();

        /// <summary>
        /// The first product of the expanded enclosure list, or null when the node holds no
        /// enclosures.
        /// </summary>
        public IProduct GetFirstEnclosureOf(ProjectDistributionBoardNode distributionBoardNode)
            => GetComputedEnclosures(distributionBoardNode)?.FirstOrDefault();

        /// <summary>
        /// Catalog enclosures of the default family are sorted by row count, so the first one
        /// decides between the multi-column path and the single-column path. Returns null when no
        /// candidate matches the market's default modules-per-rail.
        /// </summary>
        public IProduct GetDefaultEnclosure()
        {
            IProduct enclosureModelToAdd = null;
            IEnclosureFamilyRange enclosureFamilyRange = _enclosureFamilyRangeRepository.GetDefaultEnclosureFamilyRange();
            var defaultSubEnclosureFamilyRange = (ISubEnclosureFamilyRange)null;
            int defaultNumberModulePerRail = _marketFeatureService.DefaultNumberModulePerRail;
            var orderedEnclosures = _productRepository.GetListOfEnclosures().
                Where(product => product.EnclosureFamilyRange?.Id == enclosureFamilyRange?.Id).
                OrderBy(product => product.NumberRow);
            var defaultEnclosure = orderedEnclosures.FirstOrDefault();
            if (defaultEnclosure != null && defaultEnclosure.IsMultiColumnEnclosureProduct)
            {
                // Each enclosure of the family is mapped to its multi-column record. Only records
                // whose modules-per-rail equals the market default are kept, smallest module count
                // first.
                var multicolumnCandidates = orderedEnclosures.Select(product => _multiColumnEnclosureProductRepository.FindByIdProduct(product.Id)).
                    Where(item => item.ModulePerRailCount == defaultNumberModulePerRail).
                    OrderBy(item => item.ModuleCount);
                if (multicolumnCandidates.Any())
                {
                    // The family id is used as the key to look up the default sub-range.
                    defaultSubEnclosureFamilyRange = _enclosureFamilyRangeSubEnclosureFamilyRangeRepository.
                        GetDefaultSubEnclosureFamilyRange(defaultEnclosure.EnclosureFamilyRange.Id);
                    // A candidate in the family's default sub-range wins. Otherwise the smallest
                    // candidate by module count is used, and its product is fetched again by id.
                    var targetMultiColumn = multicolumnCandidates.FirstOrDefault(multiColumnEnclosure => multiColumnEnclosure.IdSubEnclosureFamilyRange == defaultSubEnclosureFamilyRange?.Id)
                        ?? multicolumnCandidates.FirstOrDefault();
                    enclosureModelToAdd = _productRepository.FindById(targetMultiColumn.IdProduct);
                }
                else
                {
                    // No multi-column record matches the default modules-per-rail, so the
                    // smallest-row enclosure is returned as is.
                    enclosureModelToAdd = defaultEnclosure;
                }
            }
            else
            {
                defaultSubEnclosureFamilyRange = _enclosureFamilyRangeSubEnclosureFamilyRangeRepository.GetDefaultSubEnclosureFamilyRange(defaultEnclosure.EnclosureFamilyRange.Id);
                if(defaultSubEnclosureFamilyRange != null)
                    orderedEnclosures = orderedEnclosures.OrderBy(product => product.IdSubEnclosureFamilyRange != defaultSubEnclosureFamilyRange.Id ? 1 : 0).
                        ThenBy(product => product.NumberRow);
                // Modules per rail is NumberModule divided by NumberRow, or NumberModule itself
                // when NumberRow is 0, which avoids a division by zero. For example, 39 modules
                // over 3 rows gives 13, which matches a market default of 13.
                enclosureModelToAdd = orderedEnclosures.FirstOrDefault(product => (product.NumberRow == 0 ? product.NumberModule : product.NumberModule / product.NumberRow) == defaultNumberModulePerRail);
            }
            return enclosureModelToAdd;
        }

        /// <summary>
        /// Multi-column products take the value from their multi-column record. Others divide
        /// modules by rows, so 24 modules on 2 rows gives 12.
        /// </summary>
        public decimal GetModulePerRailCount(IProduct encloure)
        {
            if (encloure.IsMultiColumnEnclosureProduct)
            {
                return _multiColumnEnclosureProductRepository.FindByIdProduct(encloure.Id).ModulePerRailCount;
            }
            return encloure.NumberModule / encloure.NumberRow;
        }

        /// <summary>
        /// Usable module count: ModuleCount from the multi-column record for multi-column products,
        /// otherwise the product's NumberModule.
        /// </summary>
        public decimal GetCountOfModuleAvailableForDistributionBoard(IProduct encloure)
        {
            if (encloure.IsMultiColumnEnclosureProduct)
            {
                return _multiColumnEnclosureProductRepository.FindByIdProduct(encloure.Id).ModuleCount;
            }
            return encloure.NumberModule;
        }

        /// <summary>
        /// The rail limit comes from the sub-range of a multi-column product, and from the
        /// enclosure family for any other product.
        /// </summary>
        public int GetDistributionBoardMaximumRailCount(IProduct enclosure)
        {
            if (enclosure.IsMultiColumnEnclosureProduct)
            {
                return _multiColumnEnclosureProductRepository.FindByIdProduct(enclosure.Id).SubEnclosureFamilyRange
                    .DistributionBoardMaximumRailCount;
            }
            return enclosure.EnclosureFamilyRange.DistributionBoardMaximumRailCount;
        }

        /// <summary>
        /// Adds up the rails of every enclosure material on the node, with communication boxes
        /// excluded. Each material contributes quantity × rails per unit: RailCount for
        /// multi-column products, NumberRow otherwise. For example, 2 units of a 3-row enclosure
        /// add 6.
        /// </summary>
        public int GetEnclosuresRailQuantity(ProjectDistributionBoardNode distributionBoardNode)
        {
            var materials = distributionBoardNode.Materials;
            // Products are fetched in one batch for all material ids and then matched per material
            // in the loop below.
            var materialsEnclosures = _productRepository
                .FindByIds(materials.Select(m => m.IdProduct))
                .Where(p => p.IsEnclosure && !p.IsCommunicationBox);
            var totalMateriauQuantity = 0;
            foreach (var material in materials)
            {
                var enclosure = materialsEnclosures.FirstOrDefault(e => e.Id == material.IdProduct);
                // Materials that are not enclosures, or that are communication boxes, add nothing.
                if (enclosure == null)
                {
                    continue;
                }

                var modulePerRail = enclosure.IsMultiColumnEnclosureProduct
                    ? _multiColumnEnclosureProductRepository.FindByIdProduct(enclosure.Id).RailCount
                    : enclosure.NumberRow;
                totalMateriauQuantity += (int) material.Quantity * modulePerRail;
            }

            return totalMateriauQuantity;
        }

        /// <summary>
        /// Looks for an enclosure in another family that takes more rails than the current one and
        /// keeps at least the current modules per rail. Families whose name contains the given
        /// text, compared case-insensitively through ToUpper, are excluded. Among the matches, the
        /// smallest family rail limit wins, then the fewest modules per rail.
        /// </summary>
        public IProduct GetEnclosureWithBiggerDistributionBoardMaximumRailCount(IProduct currentEnclosure)
        {
            var enclosures = _productRepository.GetListOfEnclosures();
            var newEnclosure = enclosures
                .Where(enclosure => enclosure.EnclosureFamilyRange != null && !enclosure.EnclosureFamilyRange.Name.ToUpper().Contains("VDI")
                                    && enclosure.EnclosureFamilyRange.Id != currentEnclosure.EnclosureFamilyRange.Id &&
                                          enclosure.EnclosureFamilyRange.DistributionBoardMaximumRailCount > GetDistributionBoardMaximumRailCount(currentEnclosure) &&
                                          GetModulePerRailCount(enclosure) >= GetModulePerRailCount(currentEnclosure))
                .OrderBy(enclosure => enclosure.EnclosureFamilyRange.DistributionBoardMaximumRailCount)
                .ThenBy(enclosure => GetModulePerRailCount(enclosure)).FirstOrDefault();
            // A plain enclosure, or no match at all (null), is returned directly. Only a
            // multi-column match goes on to choose a specific variant.
            if (newEnclosure == null || !newEnclosure.IsMultiColumnEnclosureProduct)
            {
                return newEnclosure;
            }
            var multiColumnEnclosures = _multiColumnEnclosureProductRepository.GetAll();
            var defaultSubEnclosureFamilyRange = _enclosureFamilyRangeSubEnclosureFamilyRangeRepository.GetDefaultSubEnclosureFamilyRange(newEnclosure.EnclosureFamilyRange.Id);
            var subEnclosureFamilyRanges = _enclosureFamilyRangeSubEnclosureFamilyRangeRepository.GetSubEnclosureFamilyRanges(newEnclosure.EnclosureFamilyRange.Id);
            // Within the chosen family, keeps multi-column variants whose rail count is above the
            // current enclosure's rail limit and whose modules per rail are at least the current
            // value. They are ordered by fewest rails, then fewest columns.
            var groupedMultiColumnEnclosures = multiColumnEnclosures
                .Where(multiColumnEnclosure => multiColumnEnclosure.Product.EnclosureFamilyRange.Id == newEnclosure.EnclosureFamilyRange.Id &&
                                               multiColumnEnclosure.RailCount > GetDistributionBoardMaximumRailCount(currentEnclosure) &&
                                               multiColumnEnclosure.ModulePerRailCount >= GetModulePerRailCount(currentEnclosure))
                .OrderBy(multiColumnEnclosure => multiColumnEnclosure.RailCount).ThenBy(multiColumnEnclosure => multiColumnEnclosure.ColumnCount);
            // A variant in the family's default sub-range is preferred. Otherwise the first of the
            // ordered variants is used, and the result is null if none qualify.
            var multiColumnEnclosureProduct = groupedMultiColumnEnclosures.FirstOrDefault(multiColumnEnclosure => multiColumnEnclosure.IdSubEnclosureFamilyRange == defaultSubEnclosureFamilyRange?.Id);
            if (multiColumnEnclosureProduct == null)
            {
                multiColumnEnclosureProduct = groupedMultiColumnEnclosures.FirstOrDefault();
            }
            return multiColumnEnclosureProduct?.Product;
        }

        /// <summary>
        /// Returns candidate row-count tuples, where each tuple lists the rows of one enclosure.
        /// Candidates come from enclosures of the same family, modules per rail and sub-range. When
        /// no product is given, the node's first enclosure is used.
        /// </summary>
        public IEnumerable<IEnumerable<int>> ComputeEnclosures(IProduct enclosureProduct = null)
        {
            int railsNeeded = _projectStateService.DistributionBoardNode.DistributionBoard.DistributionRails.Count;
            enclosureProduct = enclosureProduct ?? GetFirstEnclosureOf(_projectStateService.DistributionBoardNode);
            var enclosures = _productRepository.GetOnlyFirstEnclosures(enclosureProduct.EnclosureFamilyRange,
                enclosureProduct.NumberModule / enclosureProduct.NumberRow, enclosureProduct.IdSubEnclosureFamilyRange);
            // Gives the fewest enclosures needed if every one had the largest row count. For
            // example, 7 rails with a 4-row maximum gives Ceiling(1.75) = 2. The 1.0M factor
            // forces decimal division so Ceiling sees the fraction.
            int numberEnclosurePermutation = (int)Math.Ceiling(railsNeeded * 1.0M / enclosures.Max(selectedEnclosure => selectedEnclosure.NumberRow));
            if (numberEnclosurePermutation > 1)
            {
                // Duplicate row counts are removed first, so each distinct tuple is generated only
                // once per ordering.
                var permutations = enclosures
                    .Select(selectedEnclosure => selectedEnclosure.NumberRow).Distinct().ToList();

                var enclosureRail = GetPermutations(permutations, numberEnclosurePermutation);
                // Keeps every ordered tuple of that length whose rows cover the rails. For
                // example, rows {2,4} with 7 rails and length 2 keep only [4,4].
                return enclosureRail.Where(permutation => permutation.Sum() >= railsNeeded);
            }
            var multiplePermutations = new List<IEnumerable<int>>();
            // With one enclosure enough, every enclosure with at least as many rows as rails
            // becomes a single-element tuple, ordered from fewest rows up.
            enclosures = enclosures.Where(selectedEnclosure => selectedEnclosure.NumberRow >= railsNeeded).OrderBy(selectedEnclosure => selectedEnclosure.NumberRow).ToList();
            foreach (var enclosure in enclosures)
            {
                multiplePermutations.Add(new[] {enclosure.NumberRow});
            }
            return multiplePermutations;
        }

        /// <summary>
        /// Turns the best row-count tuple into enclosure products. A multi-column enclosure passed
        /// in is returned unchanged. When the enclosure comes from the project instead, a
        /// multi-column one is swapped for the smallest variant in its family and sub-range that
        /// holds the project's rails.
        /// </summary>
        public IEnumerable<IProduct> FindBestPermutationProducts(IProduct enclosure = null)
        {
            if (enclosure != null && enclosure.IsMultiColumnEnclosureProduct)
            {
                return new[] { enclosure };
            }
            enclosure = enclosure ?? GetFirstEnclosureOf(_projectStateService.DistributionBoardNode);
            if (enclosure.IsMultiColumnEnclosureProduct)
            {
                var currentMultiColumnEnclosure = _multiColumnEnclosureProductRepository.FindByIdProduct(enclosure.Id);
                // Keeps variants in the same family and sub-range whose rail count reaches the
                // current project's rail count, fewest rails then fewest columns. The current
                // enclosure is used if none qualify.
                var bestMultiColumnEnclosure = _multiColumnEnclosureProductRepository.GetAll()
                                               .Where(multiColumnEnclosure => multiColumnEnclosure.Product.EnclosureFamilyRange.Id == currentMultiColumnEnclosure.Product.EnclosureFamilyRange.Id
                                                                              && multiColumnEnclosure.IdSubEnclosureFamilyRange == currentMultiColumnEnclosure.IdSubEnclosureFamilyRange && multiColumnEnclosure.RailCount >= _lazyCurrentProjectService.Value.DistributionRails.Count)
                                               .OrderBy(multiColumnEnclosure => multiColumnEnclosure.RailCount)
                                               .ThenBy(multiColumnEnclosure => multiColumnEnclosure.ColumnCount).FirstOrDefault();
                return new List<IProduct> {bestMultiColumnEnclosure?.Product ?? enclosure};
            }
            var permutationRows = ComputeEnclosures(enclosure);
            // This is the same catalog query ComputeEnclosures used, so each row count in the
            // chosen tuple can be matched to a product.
            var enclosures = _productRepository.GetOnlyFirstEnclosures(enclosure.EnclosureFamilyRange,
                enclosure.NumberModule / enclosure.NumberRow, enclosure.IdSubEnclosureFamilyRange);
            IEnumerable<int> enclosureRows = FindBestPermutationRows(permutationRows);
            var products = new List<IProduct>();
            foreach(var numberRow in enclosureRows) {
                // Each row count maps to the first enclosure with that many rows, so a tuple like
                // [4,4] yields the same product twice.
                products.Add(enclosures.FirstOrDefault(
                    selectedEnclosure => selectedEnclosure.NumberRow == numberRow));
            }
            return products;
        }

        /// <summary>
        /// Control panels fit when they are no wider than the widest current enclosure and support
        /// the board's power network type. When the first enclosure has a family, they must also
        /// share it and must not be modular control panels. Returns an empty list when there are no
        /// enclosure materials.
        /// </summary>
        public IEnumerable<IProduct> GetAllControlPanelsForCurrentEnclosure()
        {
            var controlPanels = new List<IProduct>();
            IEnumerable<MaterialModel> materials = GetEnclosureMaterials();
            if (!materials.Any()) return controlPanels;
            var maxEnclosureWidth = materials.Max(enclosure => enclosure.Product.Width);
            IEnclosureFamilyRange enclosureFamilyRange = materials.FirstOrDefault().Product.EnclosureFamilyRange;
            var projectPowerNetwork = _projectStateService.DistributionBoardNode.DistributionBoard.PowerSource
                .PowerNetworkType;
            IEnumerable <IProduct> compatibleControlPanels = _productRepository.GetControlPanels().Where(product => product.Width <= maxEnclosureWidth);
            // Network types other than three-phase-neutral and single-phase-neutral leave the
            // width-filtered list as it is. The two handled cases test one bit of the
            // ControlPanelNetworkType flags.
            if (projectPowerNetwork == PowerNetworkType.ThreePhaseNeutral)
            {
                compatibleControlPanels = compatibleControlPanels.Where(product => (product.ControlPanelNetworkType & NetworkType.ThreePhaseNeutral) > 0);
            }
            else if (projectPowerNetwork == PowerNetworkType.SinglePhaseNeutral)
            {
                compatibleControlPanels = compatibleControlPanels.Where(product => (product.ControlPanelNetworkType & NetworkType.SinglePhaseNeutral) > 0);
            }
            if (compatibleControlPanels.Any())
            {
                if (enclosureFamilyRange != null)
                {
                    compatibleControlPanels = compatibleControlPanels.Where(product => product.EnclosureFamilyRange == enclosureFamilyRange && product.ProductDisplayMode != ProductDisplayMode.ModularControlPanel);
                }
                controlPanels.AddRange(compatibleControlPanels);
            }
            return controlPanels;
        }

        /// <summary>
        /// Combines the catalog lock accessories of every enclosure material, with duplicates
        /// removed by Distinct.
        /// </summary>
        public IEnumerable<IProduct> GetAllLocksForCurrentEnclosures()
        {
            var locks = new List<IProduct>();
            foreach (var enclosure in GetEnclosureMaterials())
            {
                var accessoriesLocks =
                    _productRepository.GetAccessoriesForProduct(enclosure.Product).Where(accessory => accessory.IsLock);
                if (accessoriesLocks != null && accessoriesLocks.Any())
                {
                    locks.AddRange(accessoriesLocks);
                }
            }
            return locks.Distinct();
        }

        /// <summary>
        /// Removes lock accessories from all enclosure, control panel and communication box
        /// materials. The previous lock is then put back where the catalog allows it. Control
        /// panels and communication boxes get it back only if it was also put back on at least one
        /// enclosure. A null previousLock leaves every one of these materials without a lock.
        /// </summary>
        public void ComputeNewLocks(IProduct previousLock)
        {
            // Available locks come from the catalog accessories of each product, not from the
            // materials' current accessories, so removing locks in the loop does not change this
            // list.
            var availableLocksForCurrentEnclosures = GetAllLocksForCurrentEnclosures().ToList();
            var isPreviousLockPresent = false;
            foreach (var enclosure in GetEnclosureMaterials())
            {
                _lazyCurrentProjectService.Value.RemoveLocksFromMaterialAccessories(enclosure);
                // The previous lock is added once to each enclosure material, and only when it is
                // one of the locks those enclosures allow.
                if (previousLock != null && availableLocksForCurrentEnclosures.Any(lockProduct => lockProduct.Id == previousLock.Id))
                {
                    AddAccessoryToMaterial(previousLock, enclosure);
                    isPreviousLockPresent = true;
                }
            }
            var allLocksForCurrentControlPanels = GetAllLocksForCurrentControlPanels();
            foreach (var controlPanel in GetControlPanelMaterials())
            {
                _lazyCurrentProjectService.Value.RemoveLocksFromMaterialAccessories(controlPanel);
                if (isPreviousLockPresent && previousLock != null && allLocksForCurrentControlPanels.Any(lockProduct => lockProduct.Id == previousLock.Id))
                {
                    AddAccessoryToMaterial(previousLock, controlPanel);
                }
            }
            var allLocksForCurrentCommunicationBox = GetAllLocksForCurrentCommunicationBox();
            foreach (var communicationBoxMaterial in _lazyCurrentProjectService.Value.CurrentProjectModel.Materials
                .Where(m => m.Product.IsCommunicationBox))
            {
                _lazyCurrentProjectService.Value.RemoveLocksFromMaterialAccessories(communicationBoxMaterial);
                if (isPreviousLockPresent && previousLock != null && allLocksForCurrentCommunicationBox.Any(lockProduct => lockProduct.Id == previousLock.Id))
                {
                    AddAccessoryToMaterial(previousLock, communicationBoxMaterial);
                }
            }
        }

        /// <summary>
        /// The project's first control panel is removed first. The previous one is then re-added if
        /// it still fits the current enclosures; otherwise AddDefaultControlPanelToProject is used.
        /// </summary>
        public void ComputeNewControlPanel(ProjectModel projectModel, IProduct previousControlPanel)
        {
            RemoveControlPanelFromProject();
            if (previousControlPanel == null)
            {
                AddDefaultControlPanelToProject();
                return;
            }
            if (GetAllControlPanelsForCurrentEnclosure().Any(controlPanel => controlPanel.Id == previousControlPanel.Id))
            {
                _lazyProjectService.Value.AddProductToMaterialList(projectModel, previousControlPanel);
            }
            else
            {
                AddDefaultControlPanelToProject();
            }
        }

        /// <summary>
        /// After adding the panel, it copies the door type of the project's enclosures onto the
        /// panel and applies the first lock found on an enclosure. That lock is skipped when the
        /// panel's catalog does not allow it.
        /// </summary>
        public void AddControlPanelToProject(IProduct controlPanel)
        {
            var projectModel = _lazyCurrentProjectService.Value.CurrentProjectModel;
            _lazyProjectService.Value.AddProductToMaterialList(projectModel, controlPanel);
            var doorType = GetDistributionEnclosureDoorType(projectModel);
            AddDoorToControlPanel(doorType);
            var defaultLock = GetDefaultLock();
            AddLockToControlPanel(defaultLock);
        }

        public void RemoveControlPanelFromProject()
        {
            // Only the first control panel material is removed. The break also stops the foreach
            // before it would step over the collection it just changed.
            foreach (var materialModel in _lazyCurrentProjectService.Value.CurrentProjectModel.Materials)
            {
                if (materialModel.Product.IsControlPanel)
                {
                    _lazyCurrentProjectService.Value.CurrentProjectModel.RemoveMaterial(materialModel);
                    break;
                }
            }
        }

        /// <summary>
        /// Adds one lock accessory to each enclosure material. A null lock adds nothing, because
        /// AddAccessoryToMaterial ignores null.
        /// </summary>
        public void AddLockToEnclosures(IProduct lockToAdd)
        {
            foreach (var enclosureMaterial in GetEnclosureMaterials())
            {
                AddAccessoryToMaterial(lockToAdd, enclosureMaterial);
            }
        }

        public void AddLockToControlPanel(IProduct lockToAdd)
        {
            var locks = GetAllLocksForCurrentControlPanels();
            foreach (var controlPanel in GetControlPanelMaterials())
            {
                // ToList copies the lock accessories first, so removing them does not change the
                // sequence being looped over.
                foreach (var lockAccessory in controlPanel.Accessories.Where(accessory => accessory.Product.IsLock).ToList())
                {
                    controlPanel.RemoveAccessory(lockAccessory);
                }
                if (lockToAdd != null && locks.Any(lockProduct => lockProduct.Id == lockToAdd.Id))
                {
                    AddAccessoryToMaterial(lockToAdd, controlPanel);
                }
            }
        }

        /// <summary>
        /// The first control panel product in the materials, or null when there is none.
        /// </summary>
        public IProduct GetDefaultControlPanel(ProjectModel projectModel) => projectModel.Materials.Select(a => a.Product).FirstOrDefault(p => p.IsControlPanel);

        /// <summary>
        /// The first lock accessory found on any non-communication-box enclosure material, in
        /// material order, or null.
        /// </summary>
        public IProduct GetDefaultLock() => _lazyCurrentProjectService.Value.CurrentProjectModel.Materials.Where(m => m.Product.IsEnclosure && !m.Product.IsCommunicationBox).
            SelectMany(m => m.Accessories).Select(a => a.Product).FirstOrDefault(p => p.IsLock);

        /// <summary>
        /// Makes each enclosure and control panel match doorType. Each one's door accessory is
        /// first removed. If the catalog has a different product built for that door type, the item
        /// is queued for replacement. Otherwise the door is supplied as an accessory, and for Full
        /// or Transparent the item may be swapped for its door-less variant.
        /// </summary>
        public void ComputeNewDoorCapableItems(ProjectModel projectModel, DoorType doorType)
        {
            // Changes to the material list are collected here and applied after the loop, so
            // Materials is not changed while it is being enumerated. The set form also reports
            // repeated replacements through Add returning false.
            var replacementList = new HashSet<DoorCapableReplacementItem>();
            foreach (var material in projectModel.Materials.Where(material => material.Product.IsEnclosure || material.Product.IsControlPanel))
            {
                IProduct replacementInMaterial = null;
                material.RemoveDoorAccessoryIfAny();
                var similarDoorCapableProduct = GetSimilarDoorCapableProduct(material.IdProduct, doorType);
                if (similarDoorCapableProduct != null && similarDoorCapableProduct.Id != material.IdProduct)
                {
                    // A variant built for the door type needs no door accessory, so the accessory
                    // slot is left null.
                    replacementList.Add(new DoorCapableReplacementItem(material.Product, (int) material.Quantity, similarDoorCapableProduct, null));
                    continue;
                }
                switch (doorType)
                {
                    case DoorType.None:
                        continue;
                    case DoorType.Full:
                    case DoorType.Transparent:
                        // Looks for a door-less variant of the product, which will then take the
                        // door as a separate accessory.
                        var productWithNoDoor = GetSimilarDoorCapableProduct(material.IdProduct, DoorType.None);
                        if (productWithNoDoor != null && productWithNoDoor.Id != material.Product.Id)
                        {
                            replacementInMaterial = productWithNoDoor;
                        }
                        break;
                }
                var replacement = replacementInMaterial ?? material.Product;
                IProduct doorAccessory = null;
                // A door accessory is picked only when the product does not already come with that
                // door. It is the first matching door in the product's catalog accessories.
                if (doorType == DoorType.Full && !replacement.HasSuppliedDoorFull)
                {
                    doorAccessory = _productRepository.GetAccessoriesForProduct(replacement).FirstOrDefault(doors => doors.IsDoorFull);
                }
                else if (doorType == DoorType.Transparent && !replacement.HasSuppliedDoorTransparent)
                {
                    doorAccessory = _productRepository.GetAccessoriesForProduct(replacement).FirstOrDefault(doors => doors.IsDoorTransparent);
                }
                if (replacementInMaterial == null)
                {
                    // With no swap, the door goes straight onto the existing material. When
                    // doorAccessory is null, nothing is added.
                    AddAccessoryToMaterial(doorAccessory, material);
                }
                else
                {
                    if (!replacementList.Add(new DoorCapableReplacementItem(material.Product, (int) material.Quantity, replacementInMaterial, doorAccessory)))
                    {
                        Logger.AddLog("EnclosurecomputingService", "You are trying to replace an item twice.");
                    }
                }
            }
            var currentProjectService = _lazyCurrentProjectService.Value;
            var projectService = _lazyProjectService.Value;
            foreach (var replacementPair in replacementList)
            {
                // Each queued pair is applied once per unit. For example, quantity 3 removes the
                // old product three times and adds the replacement three times. The door accessory
                // is attached to the material model found for the replacement each time.
                for (var i = 1; i <= replacementPair.OcurranceCount; i++)
                {
                    projectService.RemoveProductFromMaterialList(projectModel, replacementPair.Replaced);
                    projectService.AddProductToMaterialList(projectModel, replacementPair.Replacement);
                    if (replacementPair.DoorAccessory != null)
                    {
                        var replacementModel = currentProjectService.GetMaterialModelForProduct(replacementPair.Replacement);
                        AddAccessoryToMaterial(replacementPair.DoorAccessory, replacementModel);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the full enclosure recomputation in order. The door type is captured before
        /// SetComputedEnclosures runs, so it reflects the enclosures present on entry. The control
        /// panel is refreshed before doors, because ComputeNewDoorCapableItems also handles control
        /// panels.
        /// </summary>
        public void ComputeDefaultEnclosurePermutation(ProjectModel projectModel, IProduct enclosure = null)
        {
            var distributionEnclosureDoorType = GetDistributionEnclosureDoorType(projectModel);
            var enclosures = FindBestPermutationProducts(enclosure);
            var enclosuresRowsPermutation =
                new EnclosuresRowsPermutation(enclosures.Select(p => p.NumberRow).OrderByDescending(item => item));
            
            if (_lazyCurrentProjectService.Value.IsCommunicationBoxUsed && System.Diagnostics.Debugger.IsAttached)
                System.Diagnostics.Debugger.Break();
            
            _lazyCurrentProjectService.Value.SetComputedEnclosures(projectModel, enclosures, enclosuresRowsPermutation);
            ComputeNewControlPanel(projectModel, GetDefaultControlPanel(projectModel));
            ComputeNewDoorCapableItems(projectModel, distributionEnclosureDoorType);
            // The enclosure argument is passed as given, so trunking is only checked when the
            // caller supplied an enclosure.
            ComputeNewHouseholdTrunking(projectModel, enclosure);
            // With no door there is no default lock, so ComputeNewLocks strips all locks and adds
            // none back.
            IProduct defaultLock = distributionEnclosureDoorType == DoorType.None ? null : GetDefaultLock();
            ComputeNewLocks(defaultLock);
        }

        /// <summary>
        /// Only the first non-communication-box enclosure decides the result, because both branches
        /// return on the first iteration. A door accessory beats the product's built-in doors, and
        /// a built-in full door beats a transparent one. With no enclosures the result is None.
        /// </summary>
        public DoorType GetDistributionEnclosureDoorType(ProjectModel projectModel)
        {
            foreach (var material in projectModel.Materials.Where(material => material.Product.IsEnclosure && !material.Product.IsCommunicationBox))
            {
                var doorAccessory = material.Accessories.FirstOrDefault(accessory => accessory.Product.IsDoorFull || accessory.Product.IsDoorTransparent);
                if (doorAccessory != null)
                {
                    return doorAccessory.Product.IsDoorFull ? DoorType.Full : DoorType.Transparent;
                }
                return material.Product.HasSuppliedDoorFull ? DoorType.Full : material.Product.HasSuppliedDoorTransparent ? DoorType.Transparent : DoorType.None;
            }
            return DoorType.None;
        }

        /// <summary>
        /// Returns a catalog product similar to idProduct that fits doorType, or null. For
        /// multi-column products, the candidates are limited to variants with the same family,
        /// sub-range, row count and column count.
        /// </summary>
        public IProduct GetSimilarDoorCapableProduct(int idProduct, DoorType doorType)
        {
            var currentProduct = _productRepository.FindById(idProduct);
            var doorCapableProducts = _productRepository.GetSimilarDoorCapableProducts(idProduct, doorType);
            if (currentProduct.IsMultiColumnEnclosureProduct)
            {
                var currentMultiColumnEnclosureProduct = _multiColumnEnclosureProductRepository.FindByIdProduct(idProduct);
                var multiColumnEnclosures = _multiColumnEnclosureProductRepository.GetAll();
                var similarMultiColumnEnclosures = multiColumnEnclosures.Where(multiColumnEnclosure =>
                    multiColumnEnclosure.Product.EnclosureFamilyRange.Id ==
                    currentMultiColumnEnclosureProduct.Product.EnclosureFamilyRange.Id
                    && multiColumnEnclosure.IdSubEnclosureFamilyRange == currentMultiColumnEnclosureProduct.IdSubEnclosureFamilyRange
                    && multiColumnEnclosure.RowCount == currentMultiColumnEnclosureProduct.RowCount
                    && multiColumnEnclosure.ColumnCount == currentMultiColumnEnclosureProduct.ColumnCount)
                    .Select(multiColumnEnclosure => multiColumnEnclosure.IdProduct);
                return doorCapableProducts.FirstOrDefault(product => similarMultiColumnEnclosures.Contains(product.Id));
            }
            return doorCapableProducts.FirstOrDefault();
        }

        /// <summary>
        /// Combines the catalog lock accessories of every control panel material, with duplicates
        /// removed.
        /// </summary>
        private IEnumerable<IProduct> GetAllLocksForCurrentControlPanels()
        {
            var locks = new List<IProduct>();
            foreach (var controlPanel in GetControlPanelMaterials())
            {
                var accessoriesLocks =
                    _productRepository.GetAccessoriesForProduct(controlPanel.Product).Where(accessory => accessory.IsLock);
                if (accessoriesLocks != null && accessoriesLocks.Any())
                {
                    locks.AddRange(accessoriesLocks);
                }
            }
            return locks.Distinct();
        }

        /// <summary>
        /// Only the first communication box material is used. The result is empty when the project
        /// has none.
        /// </summary>
        private IEnumerable<IProduct> GetAllLocksForCurrentCommunicationBox()
        {
            var locks = new List<IProduct>();
            var communicationBoxMaterial = _lazyCurrentProjectService.Value.CurrentProjectModel.Materials
                .FirstOrDefault(m => m.Product.IsCommunicationBox);
            if (communicationBoxMaterial == null)
                return locks;

            var accessoriesLocks = _productRepository.GetAccessoriesForProduct(communicationBoxMaterial.Product)
                .Where(accessory => accessory.IsLock);
            if (accessoriesLocks != null && accessoriesLocks.Any())
            {
                locks.AddRange(accessoriesLocks);
            }

            return locks.Distinct();
        }

        /// <summary>
        /// Drops the project's first trunking when it is not among the household trunkings allowed
        /// for the new enclosure. The allowed list is filtered by the current communication box
        /// width, which may be null. Does nothing when there is no trunking or no new enclosure.
        /// </summary>
        private void ComputeNewHouseholdTrunking(ProjectModel projectModel, IProduct newEnclosure)
        {
            var materials = projectModel.Materials;
            var previousTrunking = materials.FirstOrDefault(material => material.Product.IsTrunking)?.Product;
            var oldCommunicationBox = materials.FirstOrDefault(material => material.Product.IsEnclosure && material.Product.IsCommunicationBox)?.Product;
            if (previousTrunking == null || newEnclosure == null)
            {
                return;
            }
            var allowedTrunkings = _productRepository.GetListOfHouseholdTrunkings(newEnclosure, oldCommunicationBox?.Width);
            if (!allowedTrunkings.Contains(previousTrunking))
            {
                _lazyProjectService.Value.RemoveProductFromMaterialList(projectModel, previousTrunking);
            }
        }

        /// <summary>
        /// For each control panel material, the first door accessory is removed, with a break to
        /// end the inner loop after changing its collection. A door accessory matching
        /// enclosureDoorType is then added when the panel does not already come with that door.
        /// </summary>
        private void AddDoorToControlPanel(DoorType enclosureDoorType)
        {
            foreach (var controlPanelMaterial in _lazyCurrentProjectService.Value.CurrentProjectModel.Materials)
            {
                if (!controlPanelMaterial.Product.IsControlPanel) continue;
                foreach (var controlPanelDoorAccessory in controlPanelMaterial.Accessories)
                {
                    if (controlPanelDoorAccessory.Product.IsDoorFull || controlPanelDoorAccessory.Product.IsDoorTransparent)
                    {
                        controlPanelMaterial.RemoveAccessory(controlPanelDoorAccessory);
                        break;
                    }
                }
                if (enclosureDoorType != DoorType.None)
                {
                    IProduct doorAccessory = null;
                    if (enclosureDoorType == DoorType.Full && !controlPanelMaterial.Product.HasSuppliedDoorFull)
                    {
                        doorAccessory = _productRepository.GetAccessoriesForProduct(controlPanelMaterial.Product).FirstOrDefault(doors => doors.IsDoorFull);
                    }
                    else if (enclosureDoorType == DoorType.Transparent && !controlPanelMaterial.Product.HasSuppliedDoorTransparent)
                    {
                        doorAccessory = _productRepository.GetAccessoriesForProduct(controlPanelMaterial.Product).FirstOrDefault(doors => doors.IsDoorTransparent);
                    }
                    if (doorAccessory != null)
                    {
                        // Builds the same one-unit accessory that AddAccessoryToMaterial builds,
                        // linked to the control panel's product id.
                        var accessory = _accessoryFactory.Create();
                        accessory.IdParentProduct = controlPanelMaterial.IdProduct;
                        accessory.IdProduct = doorAccessory.Id;
                        accessory.Quantity = 1;
                        controlPanelMaterial.AddAccessory(_accessoryModelFactory.CreateInstance(accessory));
                    }
                }
            }
        }

        /// <summary>
        /// The enclosure materials of the current project, with communication boxes left out. It is
        /// re-evaluated on every enumeration.
        /// </summary>
        private IEnumerable<MaterialModel> GetEnclosureMaterials()
            => _lazyCurrentProjectService.Value.CurrentProjectModel.Materials.Where(m => m.Product.IsEnclosure && !m.Product.IsCommunicationBox);

        private IEnumerable<MaterialModel> GetControlPanelMaterials()
            => _lazyCurrentProjectService.Value.CurrentProjectModel.Materials.Where(m => m.Product.IsControlPanel);

        /// <summary>
        /// Adds the first control panel still found in the current project's materials, and nothing
        /// when there is none.
        /// </summary>
        private void AddDefaultControlPanelToProject()
        {
            var projectModel = _lazyCurrentProjectService.Value.CurrentProjectModel;
            var defaultControlPanel = GetDefaultControlPanel(projectModel);
            if (defaultControlPanel != null)
            {
                _lazyProjectService.Value.AddProductToMaterialList(projectModel, defaultControlPanel);
            }
        }

        /// <summary>
        /// Picks the tuple with the lowest standard deviation, which means the most evenly sized
        /// enclosures. On a tie, a single-element tuple stops the search. Otherwise the tuple whose
        /// digits, joined and parsed as a number, are larger wins. For example, [4,2] (42) beats
        /// [2,4] (24). Returns an empty list for no input.
        /// </summary>
        private IEnumerable<int> FindBestPermutationRows(IEnumerable<IEnumerable<int>> permutationRows)
        {
            IEnumerable<int> result = new List<int>();
            var minimumStandardDeviation = double.MaxValue;
            foreach (var permutationRow in permutationRows)
            {
                var permutationStandardDeviation = GetStandardDeviation(permutationRow);
                if (permutationStandardDeviation < minimumStandardDeviation)
                {
                    result = permutationRow;
                    minimumStandardDeviation = permutationStandardDeviation;
                }
                else if (permutationStandardDeviation == minimumStandardDeviation)
                {
                    // Single-element tuples arrive in ascending row order from ComputeEnclosures
                    // and all have deviation 0. Breaking here keeps the first one, which is the
                    // smallest enclosure that fits.
                    if (permutationRow.Count() == 1)
                    {
                        break;
                    }
                    if (result.Count() == 0 || int.Parse(string.Join(string.Empty, permutationRow)) > int.Parse(string.Join(string.Empty, result)))
                    {
                        result = permutationRow;
                        minimumStandardDeviation = permutationStandardDeviation;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Population standard deviation, computed as the square root of the mean of squares minus
        /// the square of the mean. For example, [2,4] gives sqrt(20/2 − 9) = 1. A single value
        /// returns 0.
        /// </summary>
        private double GetStandardDeviation(IEnumerable<int> list)
        {
            var avg = list.Average();
            var sum = 0.0;
            foreach (var value in list)
            {
                sum = sum + (value * value);
            }
            if (list.Count() == 1)
                return 0.0;
            return Math.Sqrt((sum) / list.Count() - avg * avg);
        }

        /// <summary>
        /// Produces every ordered tuple of length take, drawing from input with repetition, so
        /// there are |input|^take results. For example, {2,4} with take 2 gives [2,2], [2,4],
        /// [4,2], [4,4].
        /// </summary>
        private IEnumerable<IList<int>> GetPermutations(IEnumerable<int> input, int take)
        {
            ICollection<IList<int>> output = new Collection<IList<int>>();
            IList<int> item = new int[take];
            CombineWithRepetitions(output, input, item, 0);
            return output;
        }

        private void CombineWithRepetitions(ICollection<IList<int>> output, IEnumerable<int> input, IList<int> item,
            int count)
        {
            if (count < item.Count)
            {
                // The input is materialised once, so deeper recursion levels reuse the list
                // instead of re-enumerating the source.
                var items = input as IList<int> ?? input.ToList();

                foreach (var value in items)
                {
                    // The shared item buffer is overwritten position by position as the recursion
                    // goes down and back up.
                    item[count] = value;
                    CombineWithRepetitions(output, items, item, count + 1);
                }
            }
            else
            {
                // The buffer is copied at each leaf, because later iterations overwrite it.
                output.Add(new List<int>(item));
            }
        }

        /// <summary>
        /// Attaches one unit of productToAdd to the material as an accessory tied to the material's
        /// product id. A null product is ignored, which lets callers pass lookups that may return
        /// null.
        /// </summary>
        private void AddAccessoryToMaterial(IProduct productToAdd, MaterialModel material)
        {
            if (productToAdd != null)
            {
                var accessory = _accessoryFactory.Create();
                accessory.IdParentProduct = material.IdProduct;
                accessory.IdProduct = productToAdd.Id;
                accessory.Quantity = 1;
                material.AddAccessory(_accessoryModelFactory.CreateInstance(accessory));
            }
        }
    }
}
