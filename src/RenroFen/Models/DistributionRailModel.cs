/*
 * Keeps one distribution rail's layout as an ordered list of group models, where a product of N
 * modules takes the place of 2N empty spacing groups, so free space is tracked in half-module
 * steps. The constructor builds the model collection from the rail's group list and links each
 * group model back to this rail. Add, remove, move and replace operations then edit that
 * collection, either by swapping a run of empty groups for a product or by inserting empties into
 * the hole a product leaves. Positions along the rail are module counts multiplied by 17.5.
 * PlaceholderModules holds one numbered slot per module, in descending order on right-to-left
 * boards, and material-list entries are added and removed along with placement changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Storage.Catalog;
using MvvmCross.ViewModels;
using RenroFen.Algorithms;
using RenroFen.Algorithms.ConsumerUnit;
using RenroFen.Algorithms.Data;
using RenroFen.Extensions;
using RenroFen.Messages;
using RenroFen.Models.Factory;
using RenroFen.Services;
using Message.Portable.Resources;

namespace RenroFen.Models
{
    public class DistributionRailModel : MvxNotifyPropertyChanged, IDisposable
    {
        [Obsolete("There is no more fixed size of maximum rails. The maximum number of rails is defined in " + nameof(EnclosureFamilyRange))]
        public const int ConstantMaximumNumberOfRails = 12;

        private const int ConstantOneRail = 1;
        private const int ConstantIndexNotFound = -1;
        /// <summary>
        /// Width of one module in rail position units. Each empty spacing group shifts positions by
        /// half of it (8.75), as ReplaceProductInConsumerUnit and MoveRailProductGroup compute.
        /// </summary>
        private const decimal ConstantWidthModule = 17.5m;

        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectService _projectService;
        private readonly IProjectStateService _projectStateService;
        private readonly IRailProductGroupFactory _railProductGroupFactory;
        private readonly IModelFactory<RailProductGroupModel, IRailProductGroup> _railProductGroupModelFactory;
        private readonly IEnclosureService _enclosureService;
        private readonly IMarketFeatureService _marketFeatureService;

        /// <summary>
        /// Group models of this rail, in rail order. Dispose sets this to null.
        /// </summary>
        private ProductGroupsOnRailModel _railProductGroupModels;
        private IDistributionRail _distributionRail;
        private ObservableCollection<PlaceholderModule> _placeholderModules;
        private bool _isDisposed;
        private bool _hasInsufficientRoom;
        /// <summary>
        /// Null until ModuleAvailabilities is first read, which then builds it.
        /// </summary>
        private MvxObservableCollection<ModuleAvailabilityModel> _moduleAvailabilities;
        private bool _isCurrentRail;
        private int _draggingDestinationIndex;

        public DistributionRailModel(IDistributionRail distributionRail, ICurrentProjectService currentProjectService, IProjectService projectService, IProjectStateService projectStateService, IMarketFeatureService marketFeatureService, IRailProductGroupFactory railProductGroupFactory, IModelFactory<ProductGroupsOnRailModel, List<IRailProductGroup>> productGroupsOnRailModelFactory, IModelFactory<RailProductGroupModel, IRailProductGroup> railProductGroupModelFactory, IEnclosureService enclosureService)
        {
            _distributionRail = distributionRail;
            _railProductGroupModelFactory = railProductGroupModelFactory;
            _enclosureService = enclosureService;
            _projectStateService = projectStateService;
            _marketFeatureService = marketFeatureService;
            _railProductGroupFactory = railProductGroupFactory;

            // A rail with no group list gets an empty one, so the model factory and later Count
            // and Sum calls have a list to work on.
            if (distributionRail.RailProductsGroups == null)
            {
                _distributionRail.RailProductsGroups = new List<IRailProductGroup>();
            }

            // The model collection is created from the rail's group list. The spacing algorithms
            // below read DistributionRail.RailProductsGroups, while edits here go through this
            // collection.
            _railProductGroupModels = productGroupsOnRailModelFactory.CreateInstance(distributionRail.RailProductsGroups);

            foreach (RailProductGroupModel productGroup in _railProductGroupModels)
            {
                // Only the groups present at construction are linked here. Groups added later get
                // the link only where the adding code sets it, as GenerateEmptySpaces and
                // AddRailProductGroupAt do.
                productGroup.DistributionRailModel = this;
            }

            _currentProjectService = currentProjectService;
            _projectService = projectService;
        }

        private void InitializeModuleAvailability()
        {
            _moduleAvailabilities = new MvxObservableCollection<ModuleAvailabilityModel>();

            // Left empty when the enclosure reports no modules. Otherwise there is one entry per
            // module, numbered from 1 and starting as NoSpace, so 18 modules give "1" to "18". The
            // count is requested again on every loop test.
            if (_currentProjectService != null && _enclosureService.GetModulePerRailCount(_projectStateService.DistributionBoardNode) > Constants.ConstantIntegerZero)
            {
                for (int i = 1; i <= _enclosureService.GetModulePerRailCount(_projectStateService.DistributionBoardNode); i++)
                {
                    _moduleAvailabilities.Add(new ModuleAvailabilityModel { ModuleNumber = i.ToString(), Availability = ModuleAvailability.NoSpace });
                }
            }
            RaisePropertyChanged(() => ModuleAvailabilities);
        }

        /// <summary>
        /// Converts modules to position units, so 6 modules give 6 × 17.5 = 105.
        /// </summary>
        public decimal ProductsWidth => ProductsWidthInModules * ConstantWidthModule;

        /// <returns>The non-empty product width subtracted from the total available width</returns>
        public decimal AvailableSpaceInModules => WidthInModule - NonEmptyProductWidthInModule;
        public decimal AvailableSpaceAtTheEndInModules => WidthInModule - ProductsWidthInModules;

        /// <returns>
        /// Calculate the non empty product's width to calculate the available modules
        /// </returns>
        public decimal NonEmptyProductWidthInModule => RailProductsGroups.Where(product => !product.IsEmptyProduct()).Sum(product => product.NumberModule);
        public decimal WidthInModule => _distributionRail.GetWidthInModule();

        public ObservableCollection<PlaceholderModule> PlaceholderModules
        {
            get => _placeholderModules;
            set => SetProperty(ref _placeholderModules, value);
        }

        public decimal ProductsWidthInModules => _distributionRail.GetProductsWidthInModules();

        public int Order
        {
            get => DistributionRail.Order;
            set
            {
                DistributionRail.Order = value;
                RaisePropertyChanged(() => Order);
            }
        }

        public ProductGroupsOnRailModel RailProductsGroups => _railProductGroupModels;

        public int DraggingDestinationIndex
        {
            get => _draggingDestinationIndex;
            set => SetProperty(ref _draggingDestinationIndex, value);
        }

        public MvxObservableCollection<ModuleAvailabilityModel> ModuleAvailabilities
        {
            get
            {
                // Built on first read, so the enclosure's module count is taken at that moment.
                // The setter replaces the collection without this step.
                if (_moduleAvailabilities == null)
                {
                    InitializeModuleAvailability();
                }
                return _moduleAvailabilities;
            }
            set
            {
                _moduleAvailabilities = value;
                RaisePropertyChanged("ModuleAvailabilities");
            }
        }

        public bool IsRemovable
        {
            get
            {
                // A rail can be removed only when the board has more than one rail and this rail
                // is empty, so the last remaining rail is never removable.
                var numberRail = _projectStateService.DistributionBoardNode.DistributionBoard.DistributionRails.Count;
                if (numberRail <= ConstantOneRail)
                {
                    return false;
                }

                return IsEmptyRail;
            }
        }

        public bool IsEmptyRail => DistributionRail.IsEmpty();
        /// <summary>
        /// Also true for a rail with no groups at all, because Any over an empty list is false.
        /// </summary>
        public bool IsFullRail => !RailProductsGroups.Any(product => product.IsEmptyProduct());
        public bool IsPowerSupplyRail => RailProductsGroups.Any(product => product.Product.IsMainIncomingSwitch);

        public bool HasInsufficientRoom
        {
            get => _hasInsufficientRoom;
            set
            {
                _hasInsufficientRoom = value;
                RaisePropertyChanged("HasInsufficientRoom");
            }
        }

        public IDistributionRail DistributionRail
        {
            get => _distributionRail;
            set
            {
                _distributionRail = value;
                RaisePropertyChanged(() => DistributionRail);
            }
        }

        public string FreeModulesLabel
        {
            get
            {
                // Free space is the summed module count of empty groups. Insufficient room
                // overrides any count, and exactly one module has its own text; 0 or 2 or 1.5 all
                // go through the many-modules format.
                var freemodules = RailProductsGroups.Where(product => product.IsEmptyProduct()).Sum(product => product.NumberModule);
                if (HasInsufficientRoom)
                {
                    return AppResources.InterRailMovingNoAvailableSpace;
                }
                if (freemodules == Constants.ConstantDecimalOne)
                {
                    return AppResources.InterRailMovingOneModuleLeft;
                }

                return string.Format(AppResources.InterRailMovingManyModulesLeft, freemodules);
            }
        }

        public string OrderLabel => _distributionRail.GetOrderLabel();

        public bool IsCurrentRail
        {
            get => _isCurrentRail;
            set
            {
                _isCurrentRail = value;
                RaisePropertyChanged("IsCurrentRail");
            }
        }

        /// <summary>
        /// When we change from DC1 to DC2 for example, the rail converts from a 18 width to a 36 width rail.
        /// The rail changes in width we need to match the width with the empty space
        /// </summary>
        /// <param name="railWidthInModules"></param>
        public void FitOrFillRailWithEmptyProducts(decimal railWidthInModules)
        {
            // The total includes empty groups, so it is the rail's full current span in modules.
            var numberOfModulesTotal = RailProductsGroups.Sum(product => product.NumberModule);

            if (numberOfModulesTotal > railWidthInModules)
            {
                //trim it down
                //Be careful when supporting future panels that consist of both 
                //symmetrical and asymmetrical rail segments. At the moment, asymmetrical
                //rail sections can only be either at the beginning or at the end.
                var indexToStartRemoving = 2 * (int)Math.Round(numberOfModulesTotal - railWidthInModules);
                // indexToStartRemoving is the number of empty groups to drop, one per half module.
                // Shrinking from 36 modules held as 72 empties to 18 modules gives 36, so
                // lowestAllowedIndex = 72 - 36 - 1 = 35.
                var lowestAllowedIndex = _railProductGroupModels.Count - indexToStartRemoving - 1;
                var originalCount = _railProductGroupModels.Count;

                // Checks the last indexToStartRemoving + 1 groups (indexes 71 down to 35 in the
                // example). Any real product among them stops the resize with a log entry, leaving
                // both the list and the placeholders untouched.
                for (var index = originalCount; index > lowestAllowedIndex; index--)
                {
                    if (_railProductGroupModels[index - 1].IsEmptyProduct())
                    {
                        continue;
                    }

                    Logger.AddLog(nameof(DistributionRailModel), "We have product to remove while changing enclosure width", true);
                    Debugger.Break();

                    return;
                }

                // The count passed equals indexToStartRemoving, starting at lowestAllowedIndex, so
                // the final group is kept. In the example, indexes 35 to 70 go and 36 groups (18
                // modules) remain.
                _railProductGroupModels.RemoveRange(lowestAllowedIndex, _railProductGroupModels.Count - lowestAllowedIndex - ConstantOneRail);
            }
            else
            {
                //add empty modules until we reach the desired space
                var railProductsTobeAdded = 2 * (int)Math.Round(railWidthInModules - numberOfModulesTotal);
                // Two empty groups per missing module: growing from 18 to 36 modules adds 36. An
                // equal width adds none, because GenerateEmptySpaces returns an empty array for 0.
                var railsToBeAdded = GenerateEmptySpaces(railProductsTobeAdded);

                _railProductGroupModels.AddRangeProducts(railsToBeAdded);
            }

            // Reached only after a resize; the slot count comes from the new width rather than
            // from the enclosure service.
            ComputePlaceholderModules(railWidthInModules);
        }

        /// <summary>
        /// Swaps the product of a group in place, after ConsumerUnitProductSpacingAlgorithm decides
        /// whether empty spacing groups must be inserted or removed at the indexes it returns. A
        /// group without a product, or a null answer from the algorithm, leaves everything
        /// unchanged.
        /// </summary>
        public void ReplaceProductInConsumerUnit(RailProductGroupModel railProductGroupModel, IProduct productToReplaceWith)
        {
            if (railProductGroupModel.Product == null)
            {
                Debugger.Break();
                return;
            }

            var productSpacingAlgorithm = new ConsumerUnitProductSpacingAlgorithm();
            var replacementNumberOfModules = productToReplaceWith.NumberModule;

            var replacementInformation = productSpacingAlgorithm.GetReplacementInformation(replacementNumberOfModules, railProductGroupModel.RailProductGroup, DistributionRail.RailProductsGroups);
            if (replacementInformation == null)
            {
                return;
            }

            if (replacementInformation.IsSpacingAdjustmentNeeded)
            {
                if (replacementInformation.IndexesToBeAdded != null)
                {
                    var firstIndexToBeAdded = replacementInformation.IndexesToBeAdded[0];

                    // Each entry in IndexesToBeAdded inserts one empty group, and every insertion
                    // goes to the first listed index.
                    foreach (var epsIndex in replacementInformation.IndexesToBeAdded)
                    {
                        var emptyPlaceholderRailProductGroup = _railProductGroupFactory.GetEmptySpacingRailProductGroup();
                        var emptyPlaceholderModel = _railProductGroupModelFactory.CreateInstance(emptyPlaceholderRailProductGroup);
                        emptyPlaceholderModel.DistributionRailModel = this;

                        // At index 0 there is no previous group, so the empty group keeps the
                        // position the factory gave it. Otherwise it starts where the previous
                        // group ends: a 2-module group at 35 puts it at 70.
                        if (firstIndexToBeAdded != 0)
                        {
                            var previousProduct = _railProductGroupModels[firstIndexToBeAdded - 1];
                            emptyPlaceholderModel.RailPosition = previousProduct.RailPosition + previousProduct.NumberModule * ConstantWidthModule;
                        }

                        _railProductGroupModels.InsertProduct(firstIndexToBeAdded, emptyPlaceholderModel);
                    }

                    // The replaced group moves right by half a module per inserted empty, so 2
                    // empties shift it by 2 × 8.75 = 17.5.
                    var epsAddedRailPositionAdjustment = (decimal)replacementInformation.IndexesToBeAdded.Count * (ConstantWidthModule / 2);
                    railProductGroupModel.RailPosition += epsAddedRailPositionAdjustment;
                }
                else
                {
                    // When an adjustment is needed and nothing is to be added, this branch expects
                    // IndexesToBeRemoved to be non-null with at least one entry.
                    var firstIndexToBeRemoved = replacementInformation.IndexesToBeRemoved[0];

                    // Removing from the last listed index backward keeps the earlier listed
                    // indexes pointing at the same groups, provided the list is in ascending
                    // order.
                    for (var epsIndex = replacementInformation.IndexesToBeRemoved.Count - 1; epsIndex >= 0; epsIndex--)
                    {
                        var indexToRemove = replacementInformation.IndexesToBeRemoved[epsIndex];
                        _railProductGroupModels.RemoveProductAt(indexToRemove);
                    }

                    var epsAddedRailPositionAdjustmentFound = replacementInformation.IndexesToBeRemoved.Count *
                                                              (ConstantWidthModule / 2);

                    // Moves the group left by half a module per removed empty, so 3 removals give
                    // 26.25.
                    railProductGroupModel.RailPosition -= epsAddedRailPositionAdjustmentFound;
                }

                railProductGroupModel.Product = productToReplaceWith;

                // Called without a width, so the slot count comes from the communication box or
                // the board's enclosure.
                ComputePlaceholderModules();
            }
            else
            {
                railProductGroupModel.Product = productToReplaceWith;
            }
        }

        /// <summary>
        /// Computes the available vertical slots for this rail.
        /// Did not use a property because is constant for specific circuit
        /// </summary>
        public void ComputePlaceholderModules(decimal railWidthInModules = Constants.ConstantIntegerZero)
        {
            var computedValues = new List<PlaceholderModule>();
            decimal numberAvailableSlots;

            // A nonzero width wins. Otherwise the count comes from the communication box's product
            // when one is used, or else from the board node.
            if (railWidthInModules != Constants.ConstantIntegerZero)
            {
                numberAvailableSlots = railWidthInModules;
            }
            else if (_currentProjectService.IsCommunicationBoxUsed)
            {
                numberAvailableSlots =
                    _enclosureService.EnclosureComputingService.GetModulePerRailCount(_currentProjectService.CurrentProjectModel.CommunicationBox.Material.Product);
            }
            else
            {
                numberAvailableSlots =
                    _enclosureService.GetModulePerRailCount(_projectStateService.DistributionBoardNode);
            }

            // Right-to-left boards list slots in descending order, so 18 modules yield orders 18
            // down to 1. The int cast truncates a fractional count, so 17.5 gives 17 slots.
            if (_marketFeatureService.IsDistributionBoardRightToLeft)
            {
                for (var i = (int)numberAvailableSlots; i >= 1; i--)
                {
                    computedValues.Add(new PlaceholderModule
                    {
                        Order = i
                    });
                }
            }
            else
            {
                for (var i = 1; i <= (int)numberAvailableSlots; i++)
                {
                    computedValues.Add(new PlaceholderModule
                    {
                        Order = i
                    });
                }
            }

            //Update the collection
            PlaceholderModules = new ObservableCollection<PlaceholderModule>(computedValues);
        }

        /// <summary>
        /// The dropping slot is in modules (0,1,2,4, etc.), we need to convert it in indexes in the EPS list since the empty product and null may intervene
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public int TranslatePositionToProductIndex(int index)
        {
            // The index is in half modules, and each group adds twice its module count, truncated
            // to int. With groups of 2, 0.5 and 0.5 modules, index 4 is reached after group 0 and
            // returns 1, and index 5 returns 2.
            var epsPosition = 0;

            for (var i = 0; i < RailProductsGroups.Count; i++)
            {
                epsPosition += (int)(RailProductsGroups[i].NumberModule * 2);

                if (epsPosition == index)
                {
                    return i + 1;
                }
            }

            // When no group boundary matches, such as index 0 or a point inside a product, the
            // input is returned unchanged.
            return index;
        }

        /// <summary>
        /// Updates the RailPosition of RailProductGroups after dropping
        /// until the last null EPS at the end of list.
        /// </summary>
        public void UpdateProductsPositions()
        {
            // Lays the groups end to end from 0 in list order, so each position is the sum of the
            // widths before it. MoveRailProductGroup and RemoveRailProductGroup do not recompute
            // other groups' positions, so this is what realigns them.
            var rightBoundPosition = default(decimal);

            foreach (var rpg in RailProductsGroups)
            {
                rpg.RailPosition = rightBoundPosition;
                rightBoundPosition += rpg.Width;
            }
        }

        //This is done when moving EPSes either inside a rail or from one rail to another.
        public void MoveRailProductGroup(RailProductGroupModel railProductGroup, int positionOfDestinationHalf)
        {
            // The destination is in half modules, so 5 halves is 5 × 8.75 = 43.75 mm. If no other
            // group starts exactly at that position, the move does nothing.
            var indexOfTheEps = RailProductsGroups.IndexOf(railProductGroup);
            var destinationInMillimeters = (decimal)positionOfDestinationHalf * ConstantWidthModule / 2;
            var productAtDestination = RailProductsGroups.FirstOrDefault(p => p.RailPosition == destinationInMillimeters);
            if (productAtDestination == null || productAtDestination == railProductGroup)
            {
                return;
            }

            // The moved group's footprint in empty groups: a 1.5-module group needs 3.
            var blankSpacesRequired = railProductGroup.NumberModule * 2;

            // this is not as "stupid" as it looks, in fact we need to do this because the EPS is dropped in a rail that can still be on the other rail
            // so swithcing it as it ends up on the new ladder is stupid, we need to remove it doing this trick in order for 
            // the RAIL REFERENCE to actually come out as the right one, in fact we actually save 1 instead of 2
            // This is done here to get the right product
            for (var i = 0; i < blankSpacesRequired; i++)
            {
                var placeHolderProductGroup = _railProductGroupFactory.GetEmptySpacingRailProductGroup();
                var emptySpacingProductGroupModel = _railProductGroupModelFactory.CreateInstance(placeHolderProductGroup);
                _railProductGroupModels.InsertProduct(indexOfTheEps, emptySpacingProductGroupModel);
            }

            // Inserting the empties at the group's old index before removing it leaves a run of
            // empties of the same footprint where the group stood.
            _railProductGroupModels.RemoveProduct(railProductGroup);

            // Looked up after the insertions and the removal, since these may have shifted the
            // destination group's index.
            var destinationIndex = _railProductGroupModels.IndexOf(productAtDestination);
            // Only the moved group gets a new position here, taken from the destination group.
            railProductGroup.RailPosition = productAtDestination.RailPosition;

            // Deletes empties at the destination index one at a time. A non-empty group found
            // there is logged and left in place, and later iterations see that same group again,
            // so fewer empties than the footprint may be removed.
            for (var i = 0; i < blankSpacesRequired; i++)
            {
                var productToMove = _railProductGroupModels.ElementAt(destinationIndex);

                if (productToMove.IsEmptyProduct())
                {
                    _railProductGroupModels.RemoveProduct(productToMove);
                }
                else
                {
                    Logger.AddLog("this is not an empty product....", "");
                }
            }

            // Inserted at the destination index, ahead of whatever group now sits there.
            _railProductGroupModels.InsertProduct(destinationIndex, railProductGroup);
        }

        /// <summary>
        /// Add a RailProduct to the RailProductGroups list according to the algorithm
        /// </summary>
        /// <param name="projectModel"></param>
        /// <param name="railProductGroup"></param>
        public void AddRailProductGroup(ProjectModel projectModel, RailProductGroupModel railProductGroup, bool addProductToMaterialList = true)
        {
            // An empty list is first filled with empty groups up to the enclosure's module count,
            // so the spacing algorithm has slots to search.
            if (_railProductGroupModels.Count == 0)
            {
                FitOrFillRailWithEmptyProducts(_enclosureService.GetModulePerRailCount(projectModel));
            }

            var productSpacingAlgorithm = new RailProductSpacingAlgorithm(_marketFeatureService.IsDistributionBoardRightToLeft);
            // The algorithm searches the rail's own group list, taking the right-to-left flag into
            // account. AddRailProductGroupAt then checks the index it returns through
            // CheckForProperIndex.
            var epsTargetedIndex = productSpacingAlgorithm.FindIndexOfAvailableSpaceFor(railProductGroup.RailProductGroup, DistributionRail.RailProductsGroups);
            AddRailProductGroupAt(railProductGroup, epsTargetedIndex, addProductToMaterialList);
        }

        /// <summary>
        /// Find the space necessary for the product and place it in the correct position in the rails
        /// </summary>
        /// <param name="desiredIndex">The desired (alpha) index in the collection</param>
        /// <param name="railProductGroupModel"></param>
        /// <param name="addProductToMaterialList">Whether the product will be automatically added in the designated material list</param>
        public void AddRailProductGroupAt(RailProductGroupModel railProductGroupModel, int desiredIndex, bool addProductToMaterialList = true)
        {
            railProductGroupModel.DistributionRailModel = this;
            //We find an index of beginning blank space
            var firstIndex = CheckForProperIndex(railProductGroupModel, desiredIndex);
            // On failure the group is not placed, but the material-list step below still runs.
            if (firstIndex == ConstantIndexNotFound)
            {
                Logger.AddLog(nameof(DistributionRailModel), "Could not find a proper blank space to fit the product to the left or to the right of the desired index.", true);
                Debugger.Break();
            }
            else
            {
                // One entry replaces 2N empty groups, so a 2-module product at index 5 takes the
                // place of indexes 5 to 8.
                var width = decimal.ToInt32(2 * railProductGroupModel.NumberModule);
                _railProductGroupModels.ReplaceRange(new[] { railProductGroupModel }, firstIndex, width);
            }
            if (addProductToMaterialList)
            {
                var currentProjectModel = _currentProjectService.CurrentProjectModel;
                // Without a current project, nothing is added to a material list.
                if (currentProjectModel != null)
                {
                    foreach (var railProduct in railProductGroupModel.RailProducts)
                    {
                        currentProjectModel.AddProductToMaterialList(railProduct.Product);
                    }
                }
            }
        }

        public void RemoveRailProductGroup(RailProductGroupModel railProductGroupModel)
        {
            if (railProductGroupModel == null)
            {
                return;
            }

            List<RailProductGroupModel> addedEpsModels = new List<RailProductGroupModel>();

            // Finds preequipped groups positioned before the removed one. On right-to-left boards
            // the freed empties go right after the last of them in list order, or at index 0 if
            // there is none.
            var lastPreEps = _railProductGroupModels.Where(rpgm => rpgm.IsPreequipped && rpgm.RailPosition < railProductGroupModel.RailPosition);
            var spaceConsumpction = lastPreEps.Any() ? _railProductGroupModels.IndexOf(lastPreEps.Last()) + 1 : 0;

            // One empty group per half module of the removed group, so a 2-module group yields 4.
            for (var i = 0; i < railProductGroupModel.NumberModule * 2; i++)
            {
                var railProductGroup = _railProductGroupFactory.GetEmptySpacingRailProductGroup();
                var emptySpacingProductGroupModel = _railProductGroupModelFactory.CreateInstance(railProductGroup);

                if (_marketFeatureService.IsDistributionBoardRightToLeft)
                {
                    _railProductGroupModels.InsertProduct(spaceConsumpction, emptySpacingProductGroupModel);
                }
                else
                {
                    // Left-to-right boards collect the empties and append them at the end, so the
                    // later groups close up toward the start of the list.
                    addedEpsModels.Add(emptySpacingProductGroupModel);
                }
            }

            if (addedEpsModels.Any())
            {
                _railProductGroupModels.AddRangeProducts(addedEpsModels);
            }
            _railProductGroupModels.RemoveProduct(railProductGroupModel);

            //Remove the product in material list
            foreach (var railProduct in railProductGroupModel.RailProducts)
            {
                // Each product of the removed group is taken off the current project's material
                // list.
                _projectService.RemoveProductFromMaterialList(_currentProjectService.CurrentProjectModel,
                    railProduct.Product);
            }
        }

        /// <summary>
        /// Verify to see if the index is available for the place
        /// it must be 2x the NumberModule width unless it's on the left or right of the rail(boundaries)
        /// </summary>
        /// <param name="railProductGroupModel"></param>
        /// <param name="desiredIndex"></param>
        /// <returns>The index with the available space, -1 if not found</returns>
        private int CheckForProperIndex(RailProductGroupModel railProductGroupModel, int desiredIndex)
        {
            // if the desired index is not within the boundaries of the rails
            // then return not found, it should never happen anyway
            if (railProductGroupModel == null || _railProductGroupModels == null ||
                desiredIndex < 0 || desiredIndex >= _railProductGroupModels.Count)
            {
                return ConstantIndexNotFound;
            }

            var startingIndex = ConstantIndexNotFound;
            // Footprint in empty groups: 2 × NumberModule, truncated to int.
            var numberModules = (int)(2 * railProductGroupModel.NumberModule);

            //If the index is bigger that the end of the list of rails then try on the left
            if (Enumerable.Range(desiredIndex, numberModules).ToArray().All(index => index < _railProductGroupModels.Count && _railProductGroupModels[index].IsEmptyProduct()))
            {
                // The run starting at desiredIndex is inside the list and all empty. For a
                // 2-module product at 10, that is slots 10 to 13.
                startingIndex = desiredIndex;
            }
            else
            {
                // Otherwise this tries a run ending at desiredIndex: with 4 slots and index 10 it
                // covers 7 to 10. The >= 0 test runs before the indexer, and the upper end is in
                // range because desiredIndex < Count.
                var adjustedIndex = desiredIndex - numberModules + 1;

                // The left check covers numberModules slots, ending at the desired index.
                if (Enumerable.Range(adjustedIndex, numberModules).ToArray().All(index => index >= 0 && _railProductGroupModels[index].IsEmptyProduct()))
                {
                    startingIndex = adjustedIndex;
                }
                else
                {
                    //Selected position is either outside of the boundaries of rails or there is not enough space available in the near neighborhood to contain 
                    //the RailProduct with which we are dealing here. We do nothing in that scenario.
                    Debugger.Break();
                }
            }

            // Stays -1 when neither run fits.
            return startingIndex;
        }

        /// <summary>
        /// Create empty placeholders product groups model
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        private RailProductGroupModel[] GenerateEmptySpaces(int count)
        {
            // Zero or negative counts give an empty array, which lets
            // FitOrFillRailWithEmptyProducts call this when the width already matches.
            if (count <= 0)
            {
                return new RailProductGroupModel[] { };
            }

            var railProductGroups = new RailProductGroupModel[count];
            for (var i = 0; i < count; i++)
            {
                railProductGroups[i] = _railProductGroupModelFactory.CreateInstance(_railProductGroupFactory.GetEmptySpacingRailProductGroup());
                railProductGroups[i].DistributionRailModel = this;
            }

            return railProductGroups;
        }

        /// <summary>
        /// Builds one empty spacing group model that is already linked back to this rail.
        /// </summary>
        public RailProductGroupModel CreateEmptySpaceGroupModel()
        {
            var railProductGroup = _railProductGroupFactory.GetEmptySpacingRailProductGroup();
            var emptySpacingProductGroupModel = _railProductGroupModelFactory.CreateInstance(railProductGroup);
            emptySpacingProductGroupModel.DistributionRailModel = this;
            return emptySpacingProductGroupModel;
        }

        /// <summary>
        /// Calls to this method are compiled away unless DEBUG_DEVELOPERS is defined where the call
        /// is made.
        /// </summary>
        [Conditional("DEBUG_DEVELOPERS")]
        public void PrintAndCheckProductPositions(bool isSignalingByExceptionThrowingNeeded = false, bool isBadPositioningSuppressed = false)
        {
            // Expects at least one group, since index 0 is read first. Positions must start at 0,
            // and each group must begin where the previous one ends at NumberModule × 17.5; a
            // 2-module group at 0 puts the next at 35.
            var productPositionsAreOk = true;

            // Check first position
            if (_railProductGroupModels[0].RailPosition != Constants.ConstantDecimalZero)
            {
                productPositionsAreOk = false;
                Debugger.Break();
            }

            for (var i = 0; i < RailProductsGroups.Count; i++)
            {
                var currentGroup = _railProductGroupModels[i];
                var marking = currentGroup.MarkingNumber == Constants.ConstantIntegerZero ? "0" : currentGroup.Marking;

                var text = $"[{i,2:N0}] - {marking} - {currentGroup.RailPosition,7:N3} - widthInModules={currentGroup.NumberModule}";

                if (i > 0)
                {
                    var previousGroup = _railProductGroupModels[i - 1];
                    if (currentGroup.RailPosition != previousGroup.RailPosition + previousGroup.NumberModule * ConstantWidthModule)
                    {
                        productPositionsAreOk = false;
                    }
                }
            }

            if (!productPositionsAreOk)
            {
                Debugger.Break();

                // Throws only when asked to; otherwise a bad layout just breaks into the debugger.
                if (isSignalingByExceptionThrowingNeeded)
                {
                    throw new ArithmeticException("Product positions are not arithmetically correct.");
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Disposes the group collection only on the explicit path. Both references are cleared
        /// either way, and a second call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    _railProductGroupModels.Dispose();
                }

                _railProductGroupModels = null;
                _distributionRail = null;

                _isDisposed = true;
            }
        }
    }
}
