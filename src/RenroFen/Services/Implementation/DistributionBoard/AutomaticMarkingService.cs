/*
 * Assigns and checks marking sorts (short letter codes) and marking numbers for products on a
 * distribution board's rails, its communication box rails and its meter board configuration. A new
 * number for a sort is found by gathering every number already used with that sort on the board
 * and taking the highest plus one. If that number would have too many digits, the lowest unused
 * number is taken instead. Renumbering first seeds a per-sort counter from the meter board
 * products. It then walks the rails in an order set by the marking direction option and the
 * market's layout flags, handing out consecutive numbers per sort. Validation and the picker's
 * sort list depend on whether the market has distribution boards and on the bus bar default sort
 * from the product repository.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using RenroFen.Extensions;

namespace RenroFen.Services.Implementation.DistributionBoard
{
    public class AutomaticMarkingService : IAutomaticMarkingService
    {
        /// <summary>
        /// Sorts that IsMarkingSortValid rejects in any letter case, because the input is
        /// upper-cased before it is compared with these.
        /// </summary>
        private static readonly string[] ConstantReservedMarkings = { "PE" };

        /// <summary>
        /// Applied one character at a time and case-sensitively, so lowercase letters are not
        /// allowed characters even though the reserved-sort check upper-cases its input.
        /// </summary>
        private const string ConstantRegexForSortChar = "[A-Z0-9,.;:]";
        /// <summary>
        /// Upper limit on the digits of a marking number; NextAvailableNumber also stops counting
        /// upward at this length.
        /// </summary>
        private const int ConstantMaximumNumberLength = 6;
        private const int ConstantMaximumSortLength = 4;
        /// <summary>
        /// Removed from both picker lists, so protective earth can never be chosen as a sort.
        /// </summary>
        private const string ConstantProtectiveEarthSort = "PE";

        private readonly DataLayer.Portable.Catalog.IProductRepository _productRepository;
        private readonly DataLayer.Portable.Catalog.IBehaviorRepository _behaviorRepository;
        private readonly IOptionService _optionService;
        private readonly IMarketFeatureService _marketFeatureService;

        public AutomaticMarkingService(DataLayer.Portable.Catalog.IProductRepository productRepository, DataLayer.Portable.Catalog.IBehaviorRepository behaviorRepository, IOptionService optionService, IMarketFeatureService marketFeatureService)
        {
            _productRepository = productRepository;
            _optionService = optionService;
            _marketFeatureService = marketFeatureService;
            _behaviorRepository = behaviorRepository;
        }

        /// <summary>
        /// Nothing on the board is changed here; the caller receives the sort and number and
        /// applies them itself.
        /// </summary>
        public void AutomaticMarkingText(ProjectDistributionBoardNode distributionBoardNode, IBehavior productBehavior, out string sort, out int number)
        {
            var markingText = GetDefaultMarkingSort(productBehavior);

            var nextNumber = NextAvailableNumber(distributionBoardNode, markingText);
            sort = markingText;
            number = nextNumber;
        }

        public int AutomaticMarkingText(ProjectDistributionBoardNode distributionBoardNode, string sort)
        {
            return NextAvailableNumber(distributionBoardNode, sort);
        }

        /// <summary>
        /// Checks run in this order: empty, at most four characters, not reserved, not the bus bar
        /// sort unless the product is a bus bar, allowed characters only, no trailing digit. For
        /// example "F1" fails on its last digit, while "1F" passes.
        /// </summary>
        public bool IsMarkingSortValid(string markingSort, bool isBusBarElectricalType = false)
        {
            if (string.IsNullOrEmpty(markingSort))
            {
                // An empty sort is accepted only in markets without distribution boards.
                return !_marketFeatureService.HasDistributionBoard;
            }

            if (markingSort.Length > ConstantMaximumSortLength)
            {
                return false;
            }

            if (ConstantReservedMarkings.Any(markingSort.ToUpper().Equals))
            {
                return false;
            }

            if (_marketFeatureService.HasDistributionBoard)
            {
                // The bus bar check only applies in distribution board markets, and it compares
                // against the upper-cased input.
                var busBarSort = _productRepository.GetBusBarDefaultSort();

                if (markingSort.ToUpper().Equals(busBarSort) && !isBusBarElectricalType)
                    return false;
            }

            // Every allowed character yields exactly one match, so the count equals the length
            // only when all characters are allowed. For example "F-" gives 1 match against a
            // length of 2.
            if (Regex.Matches(markingSort, ConstantRegexForSortChar).Count != markingSort.Length)
            {
                return false;
            }

            if (char.IsDigit(markingSort[markingSort.Length - 1]))
            {
                return false;
            }

            return true;
        }

        public bool IsMarkingNumberValid(string markingNumber)
        {
            // A value like "1234567" parses as an int but has seven characters, so it is rejected
            // on length.
            if (string.IsNullOrEmpty(markingNumber) || !int.TryParse(markingNumber, out var _) || markingNumber.Length > ConstantMaximumNumberLength)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The dictionary maps each sort to the last number handed out. Main rails are walked
        /// first, then communication box rails, sharing one counter so communication box numbers
        /// continue after the main ones.
        /// </summary>
        public void RenumberMarkings(ProjectDistributionBoardNode distributionBoardNode)
        {
            var markingSorts = new Dictionary<string, int>();

            // Seeding with the highest meter board numbers makes rail products continue after them
            // rather than restart at 1.
            SetupUsedMarkingSortsFromMeterBoardConfiguration(distributionBoardNode.MeterBoardConfiguration, markingSorts);

            IEnumerable<IDistributionRail> distributionRailsInRightOrder = distributionBoardNode.GetRails();
            IEnumerable<IDistributionRail> communicationDistributionRailsInRightOrder = distributionBoardNode.CommunicationBox?.DistributionRails;

            // Reversal happens when exactly one of these holds: right-to-left marking or a
            // bottom-to-top market. When both hold they cancel out and the natural order is kept.
            if ((_optionService.MarkingDirectionType == MarkingDirectionType.RightToLeft && !_marketFeatureService.IsDistributionBoardBottomToTop) ||
                (_optionService.MarkingDirectionType != MarkingDirectionType.RightToLeft && _marketFeatureService.IsDistributionBoardBottomToTop))
            {
                distributionRailsInRightOrder = distributionRailsInRightOrder.Reverse();
                // Null-conditional because the board may have no communication box.
                communicationDistributionRailsInRightOrder = communicationDistributionRailsInRightOrder?.Reverse();
            }

            foreach (var distributionRail in distributionRailsInRightOrder)
            {
                LookThoughTheBoardAndRenumberMarkings(distributionRail, markingSorts, distributionBoardNode.MeterBoardConfiguration);
            }

            if (communicationDistributionRailsInRightOrder != null)
            {
                foreach (var distributionRail in communicationDistributionRailsInRightOrder)
                {
                    LookThoughTheBoardAndRenumberMarkings(distributionRail, markingSorts, distributionBoardNode.MeterBoardConfiguration);
                }
            }
        }

        public async Task<List<string>> GetListOfAvailableSortsAsync(IRailProductGroup railProductGroup)
        {
            if (_marketFeatureService.HasDistributionBoard)
            {
                var behaviors = await _behaviorRepository.GetAllAsync().ConfigureAwait(false);

                return GetAvailableSortsForDistributionBoardMarkets(behaviors, railProductGroup);
            }

            return GetAvailableSortsForLabelConfiguratorMarkets();
        }

        /// <summary>
        /// The result starts with the group's current sort if no behavior uses it as its default.
        /// Next come the non-empty behavior defaults not already in the list. Finally PE is
        /// removed, and so is the bus bar sort for non-bus-bar products.
        /// </summary>
        private List<string> GetAvailableSortsForDistributionBoardMarkets(IEnumerable<IBehavior> behaviors, IRailProductGroup railProductGroup)
        {
            var availableSorts = new List<string>();

            if (behaviors.All(behavior => behavior.DefaultMarkingSort != railProductGroup.MarkingSort))
            {
                // This check is done so the selected item is also within the available sorts; needed for the picker view.
                availableSorts.Add(railProductGroup.MarkingSort);
            }

            // The Contains check keeps the current sort, added above, from appearing twice.
            availableSorts.AddRange(behaviors.Where(behavior => !string.IsNullOrEmpty(behavior.DefaultMarkingSort) && !availableSorts.Contains(behavior.DefaultMarkingSort)).Select(behavior => behavior.DefaultMarkingSort));

            if (availableSorts.Contains(ConstantProtectiveEarthSort))
            {
                availableSorts.Remove(ConstantProtectiveEarthSort);
            }

            var busBarDefaultSort = _productRepository.GetBusBarDefaultSort();

            // The bus bar default sort is offered only when the group's product behaves as a bus
            // bar.
            if (railProductGroup.GetProduct().ElectricalBehavior != ProductElectricalBehaviorType.BusBar && availableSorts.Contains(busBarDefaultSort))
            {
                availableSorts.Remove(busBarDefaultSort);
            }

            return availableSorts;
        }

        private List<string> GetAvailableSortsForLabelConfiguratorMarkets()
        {
            // Trimming runs before the PE filter, so an entry such as " PE" is also dropped.
            return new List<string>(_marketFeatureService.MarkingSortList
                                                         .Select(sort => sort.Trim())
                                                         .Where(sort => sort != ConstantProtectiveEarthSort));
        }

        /// <summary>
        /// Records the highest number per sort among meter board products. For example, two
        /// products with sort F numbered 3 and 7 leave F mapped to 7, so renumbering gives the next
        /// rail F product 8.
        /// </summary>
        private void SetupUsedMarkingSortsFromMeterBoardConfiguration(IMeterBoardConfiguration meterBoardConfiguration, IDictionary<string, int> markingSorts)
        {
            if (meterBoardConfiguration == null)
            {
                return;
            }

            void SetupMarkingSort(IMarkingProduct markingProduct)
            {
                if (markingProduct == null)
                {
                    return;
                }

                var sort = markingProduct.MarkingSort;
                var number = markingProduct.MarkingNumber;

                if (markingSorts.ContainsKey(sort))
                {
                    if (markingSorts[sort] < number)
                        markingSorts[sort] = number;
                }
                else
                {
                    markingSorts.Add(sort, number);
                }
            }

            // Surge protection devices, selective main circuit breakers, meter marking products
            // and appliance protection devices all count toward the seed.
            meterBoardConfiguration.ForeachField(meterBoardField =>
            {
                if (meterBoardField.SurgeProtectionDevice != null)
                {
                    SetupMarkingSort(meterBoardField.SurgeProtectionDevice);
                }

                meterBoardField.MeterSlots.ForEach(meterSlot =>
                {
                    if (meterSlot.SelectiveMainCircuitBreaker != null)
                    {
                        SetupMarkingSort(meterSlot.SelectiveMainCircuitBreaker);
                    }

                    if (meterSlot.MeterMarkingProduct != null)
                    {
                        SetupMarkingSort(meterSlot.MeterMarkingProduct);
                    }

                    meterSlot.Appliances.ForEach(meterBoardMeterApplianceType =>
                    {
                        if (meterBoardMeterApplianceType.ProtectionDevice != null)
                        {
                            SetupMarkingSort(meterBoardMeterApplianceType.ProtectionDevice);
                        }
                    });
                });
            });

            // The energy management controller sits outside the fields and is added separately.
            if (meterBoardConfiguration.EnergyManagementSystem?.EnergyManagementController != null)
            {
                SetupMarkingSort(meterBoardConfiguration.EnergyManagementSystem.EnergyManagementController);
            }
        }

        /// <summary>
        /// Groups with no sort are skipped, and the order is reversed for right-to-left markets.
        /// Meter and main protection groups copy their sort and number from the linked meter board
        /// product without touching the counter. Any other group gets 1 for a sort not yet seen,
        /// otherwise the counter plus one. For example, with {F:7} three F groups become 8, 9 and
        /// 10, and a new sort Q starts at 1.
        /// </summary>
        private void LookThoughTheBoardAndRenumberMarkings(IDistributionRail distributionRail, IDictionary<string, int> markingSorts, IMeterBoardConfiguration meterBoardConfiguration)
        {
            if (!distributionRail.RailProductsGroups.Any())
                return;

            var productsInRightOrder = distributionRail.RailProductsGroups.Where(railProductGroup => railProductGroup.MarkingSort != null);

            if (_marketFeatureService.IsDistributionBoardRightToLeft)
                productsInRightOrder = productsInRightOrder.Reverse();

            foreach (var product in productsInRightOrder)
            {
                if (product.ZPlanBehaviourType == ZPlanBehaviourType.MeterProtection || product.ZPlanBehaviourType == ZPlanBehaviourType.MainProtection)
                {
                    SetMarkingSortFromMeterBoardConfiguration(product, meterBoardConfiguration);
                    continue;
                }


                if (!markingSorts.Keys.Contains(product.MarkingSort))
                {
                    markingSorts.Add(product.MarkingSort, 1);
                    product.MarkingNumber = 1;
                    continue;
                }

                // The key is known to be present here, so this lookup yields the stored count.
                var nextValue = (markingSorts.FirstOrDefault(kvp => kvp.Key == product.MarkingSort)).Value + 1;

                markingSorts[product.MarkingSort] = nextValue;
                product.MarkingNumber = nextValue;
            }
        }

        /// <summary>
        /// Links the group to a meter board product through RailProductGroupGuid. Every appliance
        /// protection device and then the energy management controller is checked, so if several
        /// match, the last match wins. A group with no match keeps its existing sort and number.
        /// </summary>
        private void SetMarkingSortFromMeterBoardConfiguration(IRailProductGroup railProductGroup, IMeterBoardConfiguration meterBoardConfiguration)
        {
            meterBoardConfiguration.ForeachAppliance(meterBoardMeterAppliance =>
            {
                if (meterBoardMeterAppliance.ProtectionDevice != null)
                {
                    if (!meterBoardMeterAppliance.ProtectionDevice.RailProductGroupGuid.HasValue)
                        return;

                    if (meterBoardMeterAppliance.ProtectionDevice.RailProductGroupGuid.Value == railProductGroup.Guid)
                    {
                        railProductGroup.MarkingSort = meterBoardMeterAppliance.ProtectionDevice.MarkingSort;
                        railProductGroup.MarkingNumber = meterBoardMeterAppliance.ProtectionDevice.MarkingNumber;
                    }
                }
            });

            if (meterBoardConfiguration.EnergyManagementSystem?.EnergyManagementController != null)
            {
                if (!meterBoardConfiguration.EnergyManagementSystem.EnergyManagementController.RailProductGroupGuid.HasValue)
                    return;

                if (meterBoardConfiguration.EnergyManagementSystem.EnergyManagementController.RailProductGroupGuid.Value == railProductGroup.Guid)
                {
                    railProductGroup.MarkingSort = meterBoardConfiguration.EnergyManagementSystem.EnergyManagementController.MarkingSort;
                    railProductGroup.MarkingNumber = meterBoardConfiguration.EnergyManagementSystem.EnergyManagementController.MarkingNumber;
                }
            }
        }

        /// <summary>
        /// Gathers used numbers for the sort from the main rails, the communication box rails,
        /// surge protection devices and meter slots. Appliance protection devices and the energy
        /// management controller are not gathered here.
        /// </summary>
        private int NextAvailableNumber(ProjectDistributionBoardNode distributionBoardNode, string markingSort)
        {
            var distributionRails = distributionBoardNode.GetRails().ToList();

            // The comparison with true treats a missing box, missing rails and an empty rail list
            // alike.
            if (distributionBoardNode.CommunicationBox?.DistributionRails?.Any() == true)
            {
                distributionRails.AddRange(distributionBoardNode.CommunicationBox.DistributionRails);
            }

            var usedValues = distributionRails
                .SelectMany(rail => rail.RailProductsGroups
                                        .Where(product => product.MarkingSort == markingSort)
                                        .Select(product => product.MarkingNumber)).ToList();

            distributionBoardNode.MeterBoardConfiguration?.ForeachField(meterBoardField =>
            {
                if (meterBoardField.SurgeProtectionDevice != null && meterBoardField.SurgeProtectionDevice.MarkingSort == markingSort)
                {
                    usedValues.Add(meterBoardField.SurgeProtectionDevice.MarkingNumber);
                }

                foreach (var meterSlot in meterBoardField.MeterSlots)
                {
                    IMarkingProduct markingProduct = null;

                    // At most one product per slot is counted: when the breaker matches, the meter
                    // marking product is not examined.
                    if (meterSlot.SelectiveMainCircuitBreaker != null && meterSlot.SelectiveMainCircuitBreaker.MarkingSort == markingSort)
                    {
                        markingProduct = meterSlot.SelectiveMainCircuitBreaker;
                    }
                    else if (meterSlot.MeterMarkingProduct != null && meterSlot.MeterMarkingProduct.MarkingSort == markingSort)
                    {
                        markingProduct = meterSlot.MeterMarkingProduct;
                    }

                    if (markingProduct != null)
                    {
                        usedValues.Add(markingProduct.MarkingNumber);
                    }
                }
            });

            // Gaps are not filled on this path; for example, used {1, 2, 5} gives 6, and no used
            // numbers gives 1.
            var nextValue = usedValues.Any() ? usedValues.Max() + 1 : 1;

            // If the highest used number is 999999, the next one has seven digits, so the search
            // restarts at 1 and stops at the first unused number. For example, used {1, 2, 999999}
            // gives 3.
            if (nextValue.ToString().Length > ConstantMaximumNumberLength)
            {
                nextValue = 1;
                while (usedValues.Contains(nextValue))
                {
                    ++nextValue;
                }
            }

            return nextValue;
        }

        private string GetDefaultMarkingSort(IBehavior productBehavior)
        {
            // In markets without distribution boards the behavior is ignored and the market-wide
            // default sort is used.
            return !_marketFeatureService.HasDistributionBoard ? _marketFeatureService.DefaultMarkingSort : productBehavior.DefaultMarkingSort;
        }
    }
}
