/*
 * Lays out computed appliances on distribution rails and checks the load on them.
 * AddNewProductGroupedAsync opens a rail slot in ProductsGroupedList, and may move to a bigger
 * enclosure to do so. AddProductOnRailAsync fills a slot, and the GetCaliberSum methods weigh the
 * loads in a slot. AddProductsToProjectAsync writes every slot onto real project rails, and
 * CreateReserveRailIfNeeded adds empty rails to reach a spare-space threshold. ProductsGroupedList
 * and IsRoomLeftInEnclosure hold the state for one run, so CleanProductsGroupedList must be called
 * before a new run starts.
 */
using System.Threading.Tasks;
using RenroFen.Models;
using RenroFen.Extensions;
using System.Linq;
using System.Collections.Generic;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Catalog;
using RenroFen.Models.Factory;
using RenroFen.Messages;
using MvvmCross;
using RenroFen.Models.MeterBoard;
using System;
using RenroFen.ViewModels.Validators.Helpers;
using RenroFen.ViewModels.Items;

namespace RenroFen.Services.Implementation.ApplianceComputing
{
    /// <summary>
    /// Keeps the grouping state for one computation run; the constructor passes most services to
    /// the root class and keeps only the product repository, the marking service and the RCCB phase
    /// flag.
    /// </summary>
    public abstract class BaseApplianceComputingService : RootApplianceComputingService, IApplianceComputingService
    {
        /// <summary>
        /// Three- and four-pole products are both counted as loading three phases in
        /// GetPhaseNumberForMcb.
        /// </summary>
        private const int ConstantFourPole = 4;
        private const int ConstantThreePole = 3;
        private const int ConstantDefaultUseFactor = 1;
        private const int ConstantThreePhase = 3;
        private const int ConstantSinglePhase = 1;
        private const int ConstantDefaultCircuitUseFactor = 1;
        /// <summary>
        /// Read through the overridable MinimumReserveSpace, which is the threshold
        /// CreateReserveRailIfNeeded fills up to.
        /// </summary>
        private const int ConstantMinimumReserveSpace = 20;
        private const int ConstantCaliber63A = 63;

        /// <summary>
        /// Starts true and turns false once AddNewProductGroupedAsync can neither add a rail nor
        /// find a bigger enclosure; after that, AddProductOnRailAsync ignores every new product
        /// until CleanProductsGroupedList resets the flag.
        /// </summary>
        protected bool IsRoomLeftInEnclosure { get; set; } = true;
        /// <summary>
        /// Each key describes one planned rail by its Order and rail type, and its list holds the
        /// groups in left-to-right position; AddProductsToProjectAsync pairs entries with project
        /// rails in enumeration order.
        /// </summary>
        protected Dictionary<ApplianceComputingRailDescription, List<RailProductGroupModel>> ProductsGroupedList { get; set; } = new Dictionary<ApplianceComputingRailDescription, List<RailProductGroupModel>>();

        protected IProductRepository ProductRepository { get; }
        protected IAutomaticMarkingService AutomaticMarkingService { get; }
        /// <summary>
        /// Chooses the per-phase sum over the plain single-phase sum in GetCaliberSum.
        /// </summary>
        protected bool IsThreePhaseRequiredForRccb { get; }

        /// <summary>
        /// Virtual so that a derived service can ask for a different amount of spare space.
        /// </summary>
        protected virtual int MinimumReserveSpace => ConstantMinimumReserveSpace;
        protected int Caliber63A => ConstantCaliber63A;

        /// <summary>
        /// Used by GetProductAsync to prefer a replacement product with the same connection style
        /// as the user's preference.
        /// </summary>
        protected bool IsQuickConnectRequired => OptionsService.ProductConnectionPreference == ProductConnectionPreference.QuickConnect;

        public BaseApplianceComputingService(ICurrentProjectService currentProjectService,
            IProjectService projectService,
            IOptionService optionService,
            IMarketFeatureService marketFeatureService,
            IDistributionRailFactory distributionRailFactory,
            IModelFactory<DistributionRailModel, IDistributionRail> distributionRailModelFactory,
            IAutomaticMarkingService automaticMarkingService,
            IRailProductGroupFactory railProductGroupFactory,
            IModelFactory<RailProductGroupModel, IRailProductGroup> railProductGroupModelFactory,
            IApplianceRepository applianceRepository,
            IProductRepository productRepository,
            IEnclosureService enclosureService,
            IProjectStateService projectStateService,
            IProjectBoardNodeService projectBoardNodeService,
            bool isThreePhaseRequiredForRccb) : base(currentProjectService, projectService, projectStateService, projectBoardNodeService, optionService, marketFeatureService, applianceRepository, distributionRailFactory, distributionRailModelFactory, railProductGroupFactory, railProductGroupModelFactory, enclosureService)
        {
            AutomaticMarkingService = automaticMarkingService;
            ProductRepository = productRepository;

            IsThreePhaseRequiredForRccb = isThreePhaseRequiredForRccb;
        }

        /// <summary>
        /// Lets derived services pick the product from the whole view-model item; by default it
        /// passes only the appliance on.
        /// </summary>
        protected virtual IProduct GetProductFromAppliance(ApplianceComputingItemViewModel applianceComputingItem)
        {
            return GetProductFromAppliance(applianceComputingItem.Appliance);
        }

        /// <summary>
        /// Each list is emptied before the dictionary itself, and the room flag is restored, so
        /// that the next run's orders start again at 0.
        /// </summary>
        protected void CleanProductsGroupedList()
        {
            foreach(var railProductGroupModels in ProductsGroupedList.Values)
            {
                railProductGroupModels.Clear();
            }

            ProductsGroupedList.Clear();
            IsRoomLeftInEnclosure = true;
        }

        /// <summary>
        /// Meter-board configurations are left alone; otherwise rails are added until the reserve
        /// reaches MinimumReserveSpace.
        /// </summary>
        protected void CreateReserveRailIfNeeded()
        {
            if (ProjectBoardNodeService.CheckIsMeterBoardConfigurationCreated(ProjectStateService.DistributionBoardNode))
                return;
            decimal reserveSpace = EnclosureService.GetReserve(ProjectStateService.DistributionBoardNode);

            //-1m value is for filtering scenarios when dynamically loading the enclosure
            if (reserveSpace == -1m)
                return;

            // Stops as soon as CreateNewRail reports failure; for example, with a reserve of 12
            // and a minimum of 20 one rail is added, and if the reserve then reads 30 the loop
            // ends.
            while (reserveSpace < MinimumReserveSpace && CreateNewRail())
            {
                // The reserve must be read again after each new rail, because only the enclosure
                // service knows how much space the rail freed.
                reserveSpace = EnclosureService.GetReserve(ProjectStateService.DistributionBoardNode);
                if (reserveSpace == -1m)
                    break;
            }
        }

        /// <summary>
        /// With a meter board only the empty rails of all distribution fields are reused; otherwise
        /// the current rails are. The n-th planned rail goes on the n-th of these, and once they
        /// run out CreateNewRail supplies a new current rail.
        /// </summary>
        protected virtual async Task AddProductsToProjectAsync()
        {
            var railIndex = 0;
            MeterBoardConfigurationModel meterBoardConfigurationModel = CurrentProjectService.CurrentProjectModel.MeterBoardConfigurationModel;
            List<DistributionRailModel> rails = ProjectBoardNodeService.CheckIsMeterBoardConfigurationCreated(ProjectStateService.DistributionBoardNode)
                                                ? meterBoardConfigurationModel.DistributionFields.SelectMany(field => field.Rails.Where(rail => rail.IsEmptyRail)).ToList()
                                                : CurrentProjectService.CurrentRails.ToList();

            foreach (var railProductGroupModels in ProductsGroupedList)
            {
                List<RailProductGroupModel> railProductGroups = railProductGroupModels.Value;

                if (railIndex < rails.Count)
                {
                    // The selected field is switched first, so that the rail made current belongs
                    // to the field being shown.
                    if (ProjectBoardNodeService.CheckIsMeterBoardConfigurationCreated(ProjectStateService.DistributionBoardNode) && !meterBoardConfigurationModel.SelectedFieldModel.Rails.Contains(rails[railIndex]))
                    {
                        meterBoardConfigurationModel.SelectedFieldModel = meterBoardConfigurationModel.DistributionFields.FirstOrDefault(field => field.Rails.Contains(rails[railIndex]));
                    }
                    CurrentProjectService.CurrentRail = rails[railIndex];
                }
                else
                {
                    CreateNewRail();
                }

                // Positions reset for each rail and are counted in millimetres at 17.5 per module.
                decimal railPosition = 0;
                DistributionRailModel distributionRailModel = CurrentProjectService.CurrentRail;

                foreach (RailProductGroupModel railProductGroupModel in railProductGroups)
                {
                    UpdateMarking(railProductGroupModel.Product, railProductGroupModel.RailProductGroup);
                    railProductGroupModel.RailPosition = railPosition;

                    var firstProduct = railProductGroupModel.RailProducts.FirstOrDefault().RailProduct;
                    // For example, groups of 1, 2 and 1 modules sit at 0, 17.5 and 52.5; only the
                    // first product of a group sets its width.
                    railPosition += firstProduct.Product.NumberModule * 17.5m;

                    if (ProjectService.AddRailProductGroupToProject(CurrentProjectService.CurrentProjectModel, railProductGroupModel, distributionRailModel, false))
                    {
                        // The power supply node is looked up once, after the first group the
                        // project service accepts, and is then reused.
                        if (CurrentProjectService.PowerSupplyNode == null)
                        {
                            IMarketFeatureService marketFeatureService = Mvx.IoCProvider.Resolve<IMarketFeatureService>();
                            CurrentProjectService.SetPowerSupplyNode(marketFeatureService.CreateDistributionTreeService().GetPowerSupplyNode(CurrentProjectService.CurrentRootTreeNode));
                        }
                    }
                }

                railIndex++;
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Null when no product matches the appliance.
        /// </summary>
        protected decimal? GetCaliberFromAppliance(ApplianceComputingItemViewModel applianceComputingItem)
        {
            IProduct productFromAppliance = GetProductFromAppliance(applianceComputingItem);
            return productFromAppliance?.Caliber;
        }

        /// <summary>
        /// The new slot takes the highest existing Order plus one, so orders 0, 1, 2 give 3 and an
        /// empty list gives 0. If the enclosure has no rail left, the method tries to move to a
        /// larger enclosure. When none exists, it clears IsRoomLeftInEnclosure instead of adding a
        /// slot.
        /// </summary>
        protected async Task AddNewProductGroupedAsync(ApplianceComputingRailType railType)
        {
            int order;

            ProjectDistributionBoardNode currentNode = ProjectStateService.DistributionBoardNode;
            if (ProductsGroupedList.Any())
            {
                order = ProductsGroupedList.Max(pg => pg.Key.Order) + 1;
            }
            else
            {
                order = 0;
            }

            // A meter-board configuration always gets a new slot, whatever the enclosure's rail
            // limit.
            if (ProductsGroupedList.Count < EnclosureService.GetMaximumRailCount(currentNode) || ProjectBoardNodeService.CheckIsMeterBoardConfigurationCreated(currentNode))
            {
                //Simple version: there is still room in this enclosure
                ProductsGroupedList.Add(new ApplianceComputingRailDescription()
                {
                    Order = order,
                    RailType = railType,
                    RealCaliberNeeded = 0
                }, new List<RailProductGroupModel>());

            }
            else
            {
                if (ProjectBoardNodeService.CheckIsMeterBoardConfigurationCreated(currentNode))
                {
                    IsRoomLeftInEnclosure = false;
                    return;
                }

                //Change enclosure version
                //Try changing for an enclosure with more rails
                if (EnclosureService.HasEnclosureComputingService(currentNode))
                {
                    // Enclosures with a computing service grow through a permutation of a larger
                    // catalogue enclosure; the other branch grows through the labeling enclosure's
                    // family range.
                    IProduct firstEnclosureOfProducts = EnclosureService.GetFirstEnclosureOf(currentNode);
                    IProduct biggerEnclosureProduct = EnclosureService.EnclosureComputingService.GetEnclosureWithBiggerDistributionBoardMaximumRailCount(firstEnclosureOfProducts);

                    if (biggerEnclosureProduct != null)
                    {
                        // The project is recomputed around the bigger enclosure before the slot is
                        // added, so that the extra rail really exists.
                        EnclosureService.EnclosureComputingService.ComputeDefaultEnclosurePermutation(CurrentProjectService.CurrentProjectModel, biggerEnclosureProduct);

                        ProductsGroupedList.Add(new ApplianceComputingRailDescription()
                        {
                            Order = order,
                            RailType = railType,
                            RealCaliberNeeded = 0
                        }, new List<RailProductGroupModel>());
                    }
                    else
                    {
                        IsRoomLeftInEnclosure = false;
                    }
                }
                else
                {
                    //power supply version
                    LabelingEnclosureModel currentProduct = currentNode.LabelingEnclosureModel;
                    LabelingEnclosureModel biggerEnclosureProduct = EnclosureService.LabelingEnclosureService.GetEnclosureWithFamilyRangeWithBiggerRailCount(currentProduct);

                    if (biggerEnclosureProduct != null)
                    {
                        // Awaited before the slot is added, so that the node already carries the
                        // larger enclosure.
                        await EnclosureService.SetLabelingEnclosureAsync(currentNode, biggerEnclosureProduct).ConfigureAwait(false);

                        ProductsGroupedList.Add(new ApplianceComputingRailDescription()
                        {
                            Order = order,
                            RailType = railType,
                            RealCaliberNeeded = 0
                        }, new List<RailProductGroupModel>());
                    }
                    else
                    {
                        IsRoomLeftInEnclosure = false;
                    }
                }
            }
        }

        /// <summary>
        /// Sums the weighted calibers in the way the RCCB flag selects, then multiplies by the
        /// circuit factor.
        /// </summary>
        protected virtual decimal GetCaliberSum(List<RailProductGroupModel> railProductGroupModels)
        {
            if (IsThreePhaseRequiredForRccb)
            {
                return GetCaliberSumThreePhase(railProductGroupModels) * GetCircuitUseFactor(railProductGroupModels.Count);
            }
            else
            {
                return GetCaliberSumSinglePhase(railProductGroupModels) * GetCircuitUseFactor(railProductGroupModels.Count);
            }
        }

        /// <summary>
        /// The base factor of 1.0 leaves the sum as it is; overrides can scale it by the number of
        /// circuits.
        /// </summary>
        protected virtual decimal GetCircuitUseFactor(int numberCircuits)
        {
            return 1.0m;
        }

        /// <summary>
        /// Returns how many groups the rail with the given Order already holds, which is the index
        /// the next product will take; -1 or an Order not in the list gives 0.
        /// </summary>
        protected int GetProductIndex(int railIndex)
        {
            int productIndex = 0;

            if (railIndex == -1)
            {

                return 0;
            }

            var productGrouped = ProductsGroupedList.FirstOrDefault(pg => pg.Key.Order == railIndex).Value;
            if (productGrouped != null && productGrouped.Any())
            {
                productIndex = productGrouped.Count;
            }

            return productIndex;
        }

        /// <summary>
        /// The product is swapped for its forced caliber, turned into a rail group and labelled. It
        /// is then appended to the slot whose Order equals railIndex, so that slot must already
        /// exist.
        /// </summary>
        protected async Task AddProductOnRailAsync(int railIndex, ApplianceComputingItemViewModel appliance, IProduct product)
        {
            if (!IsRoomLeftInEnclosure)
                return;

            var productToInstall = await GetProductAsync(appliance, product).ConfigureAwait(false);

            var railProductGroupToAdd = await CreateRailProductGroupModelAsync(appliance, productToInstall).ConfigureAwait(false);

            if (!string.IsNullOrEmpty(appliance.ForcedApplianceLabel))
            {
                railProductGroupToAdd.ApplianceText = appliance.ForcedApplianceLabel;
            }

            var applianceComputingRailDescriptionKey = ProductsGroupedList.Keys.FirstOrDefault(acrd => acrd.Order == railIndex);
            ProductsGroupedList[applianceComputingRailDescriptionKey].Add(railProductGroupToAdd);
        }

        /// <summary>
        /// The marking service gives the next marking letter and number for the product's main
        /// behavior on the current board, and both are stored on the group.
        /// </summary>
        protected void UpdateMarking(IProduct product, IRailProductGroup railProductGroup)
        {
            AutomaticMarkingService.AutomaticMarkingText(ProjectStateService.DistributionBoardNode, product.MainBehavior, out string markingSort, out int markingNumber);
            railProductGroup.MarkingNumber = markingNumber;
            railProductGroup.MarkingSort = markingSort;
        }

        /// <summary>
        /// Only groups marked as compatible count; for example, 16 A with use factor 0.5 and 10 A
        /// without one give 8 + 10 = 18.
        /// </summary>
        protected decimal GetCaliberSumSinglePhase(List<RailProductGroupModel> railProductGroupModels)
         {
             decimal caliberSum = 0;
             foreach (var railProductModel in railProductGroupModels)
             {
                 if (railProductModel.IsApplianceComputingCompatible)
                 {
                     caliberSum += railProductModel.Caliber.Value * GetUseFactor(railProductModel);
                 }
             }

             return caliberSum;
         }

         /// <summary>
         /// Each load's weighted caliber is put on one phase, or on all three for 3- and 4-pole
         /// products, and the heaviest phase is returned. For example, two 16 A one-pole loads and
         /// a 20 A three-pole load give L1 36, L2 36 and L3 20, so the result is 36.
         /// </summary>
         protected decimal GetCaliberSumThreePhase(List<RailProductGroupModel> railProductGroupModels)
         {
             Dictionary<Phase, List<decimal>> protectedCalibersPerPhases = new Dictionary<Phase, List<decimal>>()
             {
                 { Phase.L1, new List<decimal>() },
                 { Phase.L2, new List<decimal>() },
                 { Phase.L3, new List<decimal>() }
             };

             foreach (var railProductModel in railProductGroupModels)
             {
                 decimal productCalibrerWithUseFactor = railProductModel.Caliber.Value * GetUseFactor(railProductModel);
                 int phaseLoop = GetPhaseNumberForMcb(railProductModel);
                 // The target phases are chosen before any value is added, so a three-pole load
                 // gets three distinct phases.
                 var targetPhases = protectedCalibersPerPhases.OrderBy(p => p.Value.Count()).ThenBy(p => p.Key).Take(phaseLoop).ToList();

                 for (int index = 0; index < phaseLoop; index++)
                 {
                     // Each pole goes to a distinct phase, chosen among those holding the fewest
                     // loads so far, ties going to the lowest phase; three 1-pole loads land on L1,
                     // L2, L3, and a fourth goes back to L1.
                     targetPhases[index].Value.Add(productCalibrerWithUseFactor);
                 }
             }

             return GetMaxCaliber(protectedCalibersPerPhases);
         }

         /// <summary>
         /// Left-to-right and top-to-bottom show the first rail, and right-to-left shows the last;
         /// any other direction keeps the current rail.
         /// </summary>
         protected void ShowFirstRail()
        {
            if (OptionsService.MarkingDirectionType == MarkingDirectionType.LeftToRight || OptionsService.MarkingDirectionType == MarkingDirectionType.TopToBottom)
            {
                CurrentProjectService.CurrentRail = CurrentProjectService.CurrentRails.FirstOrDefault();
            }
            else if (OptionsService.MarkingDirectionType == MarkingDirectionType.RightToLeft)
            {
                CurrentProjectService.CurrentRail = CurrentProjectService.CurrentRails.Last();
            }
        }

        private async Task<IProduct> GetProductAsync(ApplianceComputingItemViewModel appliance, IProduct product)
        {
            // A forced caliber of 0 means no forcing, and the given product is kept.
            if (appliance.ForcedCaliber == 0) return product;

            IProduct returnedProduct = null;
            IEnumerable<IProduct> productListFilteredBy1PStatus = await ProductRepository.GetListToCaliberPickingAsync(product).ConfigureAwait(false);
            // Candidates are tried from the strictest match to the loosest: the forced caliber
            // with the preferred connection style, then the forced caliber alone, and finally the
            // original product.
            returnedProduct = productListFilteredBy1PStatus.FirstOrDefault(productToFilter => productToFilter.IsQuickConnect == IsQuickConnectRequired && productToFilter.Caliber == (decimal)appliance.ForcedCaliber);
            if (returnedProduct == null)
            {
                returnedProduct = productListFilteredBy1PStatus.FirstOrDefault(productToFilter => productToFilter.Caliber == (decimal)appliance.ForcedCaliber);
                if (returnedProduct == null)
                {
                    returnedProduct = product;
                }
            }

            return returnedProduct;
        }

        /// <summary>
        /// Each phase's list is summed, an empty phase counting as 0, and the largest total is
        /// returned.
        /// </summary>
        private decimal GetMaxCaliber(Dictionary<Phase, List<decimal>> protectedCalibersPerPhases)
        {
            Dictionary<Phase, decimal> calibersPerPhases = new Dictionary<Phase, decimal>();
            foreach (var caliberPerPhase in protectedCalibersPerPhases)
            {
                calibersPerPhases.Add(caliberPerPhase.Key, caliberPerPhase.Value.Sum());
            }

            return calibersPerPhases.Max(kvp => kvp.Value);
        }

        private decimal GetUseFactor(RailProductGroupModel railProductGroupModel)
        {
            // An appliance without a use factor counts in full.
            return railProductGroupModel.Appliance.UseFactor ?? 1.0m;
        }

        private int GetPhaseNumberForMcb(RailProductGroupModel railProductGroupModel)
        {
            // Any other pole count, such as 1 or 2, loads only a single phase.
            int numberPoles = railProductGroupModel.Product.NumberPole;
            if (numberPoles == ConstantFourPole || numberPoles == ConstantThreePole)
            {
                return ConstantThreePhase; //Three phase without neutral marked on diagram as three
            }
            else
            {
                return ConstantSinglePhase;
            }
        }
    }
}
