/*
 * Finds a rail position and list index where a product of a given module count fits, and works out
 * which list entries to add or remove when a product is replaced by one of another module count.
 * Module counts become rail-position units through ConstantOnModuleWidth. The three add-side
 * methods all end in CheckFreeSpaceForAddingProduct, which scans groups from the last, taken as
 * rightmost, to the first, splitting them into ranges at residual current breakers.
 * GetReplacementInformation instead scans from the first group up to the replaced one.
 */
#define DEBUG_DEVELOPRS
using System.Collections.Generic;
using System.Diagnostics;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using RenroFen.Algorithms.Data;
using RenroFen.Extensions;

namespace RenroFen.Algorithms.ConsumerUnit
{
    public class ConsumerUnitProductSpacingAlgorithm
    {
        /// <summary>
        /// Sentinel for no index: returned by FindIndexOfAvailableSpaceFor and used as the
        /// not-yet-seen value of the trackers in GetReplacementInformation.
        /// </summary>
        public const int ConstantNotFound = -1;

        /// <summary>
        /// Rail-position units per module; e.g. a 2-module product needs 2 × 17.5 = 35.
        /// </summary>
        public const decimal ConstantOnModuleWidth = 17.5m;

        /// <summary>
        /// An unplaceable product gets position and index -1, which fails IsValid.
        /// </summary>
        public AvailableProductPlace CheckPositionFor(IRailProductGroup newItem, IList<IRailProductGroup> railProductGroups)
        {
            decimal neededSpaceForNewProduct = newItem.GetProduct().NumberModule * ConstantOnModuleWidth;

            return CheckFreeSpaceForAddingProduct(neededSpaceForNewProduct, railProductGroups);
        }

        /// <summary>
        /// Takes the width already in modules, so fractions are allowed, and searches the rail's
        /// own group list.
        /// </summary>
        public bool CheckAvailableSpaceOnRail(decimal productModuleWidth, IDistributionRail rail)
        {
            decimal neededSpaceForNewProduct = productModuleWidth * ConstantOnModuleWidth;

            var availablePosition = CheckFreeSpaceForAddingProduct(neededSpaceForNewProduct, rail.RailProductsGroups);
            return availablePosition.IsValid;
        }

        public int FindIndexOfAvailableSpaceFor(IRailProductGroup railProductGroup, IList<IRailProductGroup> railProductGroups)
        {
            decimal neededSpaceForNewProduct = railProductGroup.GetProduct().NumberModule * ConstantOnModuleWidth;

            var availablePosition = CheckFreeSpaceForAddingProduct(neededSpaceForNewProduct, railProductGroups);
            if (!availablePosition.IsValid)
            {
                return ConstantNotFound;
            }
            return availablePosition.IndexInItemList;
        }

        public bool CheckAvailableSpaceForProductReplacement(decimal newProductWidthInModule, IRailProductGroup railProductGroup, IList<IRailProductGroup> railProductGroups)
        {
            var replacementInformation = GetReplacementInformation(newProductWidthInModule, railProductGroup, railProductGroups);
            return replacementInformation.IsReplacementPossible;
        }

        /// <summary>
        /// Gives indexes to add when the product shrinks and to remove when it grows, two entries
        /// per module of difference. A default result, with no lists and not same size, means no
        /// replacement is possible.
        /// </summary>
        public ReplacementInformation GetReplacementInformation(decimal newProductWidthInModule, IRailProductGroup railProductGroup, IList<IRailProductGroup> railProductGroups)
        {
            var replacementInfo = new ReplacementInformation();
            // An empty list gives the default result, so IsReplacementPossible is false.
            if (railProductGroups != null && railProductGroups.Count <= 0)
            {
                Debugger.Break();
                return replacementInfo;
            }

            if (railProductGroup.GetProduct().NumberModule == newProductWidthInModule)
            {
                replacementInfo.IsSameSize = true;
                return replacementInfo;
            }


            var indexOfPreviousPreequipmentPlace = ConstantNotFound;
            var indexOfClosestProduct = ConstantNotFound;
            var indexOfProductToBeReplaced = ConstantNotFound;
            // Stops at the target, matched by reference, remembering the last pre-equipped place
            // and the first non-empty product after it.
            for (int index = 0; index < railProductGroups.Count; index++)
            {
                var currentProductGroup = railProductGroups[index];
                if (currentProductGroup == railProductGroup)
                {
                    indexOfProductToBeReplaced = index;
                    break;
                }

                // A later pre-equipped place resets the closest product, so that index always lies
                // after the latest pre-equipped place.
                if (currentProductGroup.IsPreequipped)
                {
                    indexOfPreviousPreequipmentPlace = index;
                    indexOfClosestProduct = ConstantNotFound;

                }
                else if (!currentProductGroup.IsEmptyProduct() && indexOfClosestProduct == ConstantNotFound)
                {
                    indexOfClosestProduct = index;
                }
            }
            if (indexOfProductToBeReplaced == ConstantNotFound)
            {
                Debugger.Break();
                return replacementInfo;
            }

            var productDeltaWidthInModule = newProductWidthInModule - railProductGroup.GetProduct().NumberModule;


            if (productDeltaWidthInModule < 0)
            {
                // item is to be smaller. Incrasing indexes by space needed by the evacuated empty 'spaces'
                var numberOfSpaces = (int)System.Math.Round(2 * -productDeltaWidthInModule);

                // E.g. shrinking 2 to 1 module gives delta -1 and two indexes: 0 and 1 with no
                // pre-equipped place before the target, 4 and 5 if the last one is at 3.
                replacementInfo.IndexesToBeAdded = new List<int>();
                for (int i = 0; i < numberOfSpaces; i++)
                {
                    replacementInfo.IndexesToBeAdded.Add(indexOfPreviousPreequipmentPlace + 1 + i);
                }

                return replacementInfo;
            }

            // Growing with no pre-equipped place: remove the entries just left of the closest
            // product (or the target), only if at least that many entries precede it.
            if (indexOfPreviousPreequipmentPlace == ConstantNotFound)
            {
                // is the product is to bit, spaces or another accessory should be pushed to right
                var previousIndex = indexOfClosestProduct == ConstantNotFound ? indexOfProductToBeReplaced : System.Math.Min(indexOfClosestProduct, indexOfProductToBeReplaced);
                var numberOfSpaces = (int)System.Math.Round(2 * productDeltaWidthInModule);
                if (previousIndex >= numberOfSpaces)
                {
                    // if there isn't enoug space at the right
                    replacementInfo.IndexesToBeRemoved = new List<int>();
                    // E.g. growing 1 to 2 modules gives two entries; with the closest product at
                    // 5, indexes 3 and 4 are listed in ascending order.
                    for (int i = numberOfSpaces; i > 0; i--)
                    {
                        replacementInfo.IndexesToBeRemoved.Add(previousIndex - i);
                    }

                }
            }
            else
            {
                var previousIndex = indexOfClosestProduct == ConstantNotFound ? indexOfProductToBeReplaced : System.Math.Min(indexOfClosestProduct, indexOfProductToBeReplaced);
                var numberOfSpaces = (int)System.Math.Round(2 * productDeltaWidthInModule);
                // Strict comparison keeps every removed index above the pre-equipped place; e.g.
                // pre-equipped at 2 and two entries: index 5 gives 3 and 4, index 4 gives nothing.
                if (previousIndex > indexOfPreviousPreequipmentPlace + numberOfSpaces)
                {
                    replacementInfo.IndexesToBeRemoved = new List<int>();
                    for (int i = numberOfSpaces; i > 0; i--)
                    {
                        replacementInfo.IndexesToBeRemoved.Add(previousIndex - i);
                    }
                }
            }

            // When room was lacking, both lists stay null and the replacement counts as
            // impossible.
            return replacementInfo;
        }

        /// <summary>
        /// Places the product flush against the left of a range's leftmost non-empty product, or
        /// its right edge, trying breaker ranges from the right and finally the span from position
        /// 0.
        /// </summary>
        private AvailableProductPlace CheckFreeSpaceForAddingProduct(decimal neededSpaceForNewProduct, IList<IRailProductGroup> railProductGroups)
        {
            if (railProductGroups != null && railProductGroups.Count <= 0)
            {
                Debugger.Break();
                return new AvailableProductPlace();
            }

            // Right edge of the last group: e.g. a 1-module group at 140 ends at 157.5.
            var theoreticalRightEdgePosition = ConstantOnModuleWidth * railProductGroups[railProductGroups.Count - 1].GetProduct().NumberModule + railProductGroups[railProductGroups.Count - 1].GetRailPosition();

            var railRange = new RailRange { RightEdgePosition = theoreticalRightEdgePosition };


            // Count means no too-narrow breaker range yet; it bounds the final backward scan.
            var residualCurrentBreakerIndex = railProductGroups.Count;

            decimal railRightEnd;
            // Each non-empty group overwrites LeftMostProduct, so it ends as the leftmost product
            // of the current range.
            for (var index = railProductGroups.Count - 1; index >= 0; index--)
            {
                var railGroup = railProductGroups[index];
                if (railGroup.IsResidualCurrentBreaker())
                {
                    //make left edge of the range relative to position of the left-most product
                    railRange.LeftEdgePosition = railGroup.GetRailPosition() + railGroup.GetProduct().NumberModule * ConstantOnModuleWidth;
                    railRightEnd = railRange.LeftMostProduct != null ? railRange.LeftMostProduct.GetRailPosition() : railRange.RightEdgePosition;
                    // E.g. breaker at 70 with 2 modules, left edge 105, product at 122.5: the 17.5
                    // gap cannot take 35, so the next range ends at 70.
                    if ((railRightEnd - railRange.LeftEdgePosition) < neededSpaceForNewProduct)
                    {
                        //since have found RCB location is too narrow for the product, use the  RCB position and start a new range
                        railRange = new RailRange
                        {
                            RightEdgePosition = railGroup.GetRailPosition()
                        };

                        residualCurrentBreakerIndex = index;
                    }
                    else
                    {
                        //proper range was found
                        var possibleRailPosition = railRightEnd - neededSpaceForNewProduct;
                        // The first group from the breaker rightwards at or past the candidate
                        // position supplies the index; with none, scanning continues leftwards.
                        for (var indexOfLastMatch = index; indexOfLastMatch <= railProductGroups.Count - 1; indexOfLastMatch++)
                        {
                            if (railProductGroups[indexOfLastMatch].GetRailPosition() < possibleRailPosition)
                            {
                                continue;
                            }

                            return new AvailableProductPlace(possibleRailPosition, indexOfLastMatch);
                        }

                        Debugger.Break();
                    }
                }
                else if (!railGroup.IsEmptyProduct())
                {
                    //last mach was found (or possibly a match was found in the index above )
                    railRange.LeftMostProduct = railGroup;
                }
            }

            //include space left of left-most product (or possible RCB)
            railRange.LeftEdgePosition = 0;

            railRightEnd = railRange.LeftMostProduct != null ? railRange.LeftMostProduct.GetRailPosition() : railRange.RightEdgePosition;

            // E.g. leftmost product at 70 and need 35: the product goes at 35, indexed by the
            // group found exactly at 35.
            if ((railRightEnd - railRange.LeftEdgePosition) >= neededSpaceForNewProduct)
            {
                var possibleRailPosition = railRightEnd - neededSpaceForNewProduct;
                // Only an exact position match among groups left of the last too-narrow breaker
                // counts; none leaves the result invalid.
                for (var indexOfLastMatch = residualCurrentBreakerIndex - 1;
                    indexOfLastMatch >= 0;
                    indexOfLastMatch--)
                {

                    if (railProductGroups[indexOfLastMatch].GetRailPosition() == possibleRailPosition)
                    {
                        return new AvailableProductPlace(possibleRailPosition, indexOfLastMatch);
                    }
                }
                Debugger.Break();
            }

            return new AvailableProductPlace();
        }

        /// <summary>
        /// Calls compile only where DEBUG_DEVELOPRS is defined, as the #define at the top does for
        /// this file.
        /// </summary>
        [Conditional("DEBUG_DEVELOPRS")]
        private void PrintRailGroups(IList<IRailProductGroup> railProductGroups)
        {
            for(var index = 0; index < railProductGroups.Count; index++)
            {
                var railProductGroup = railProductGroups[index];

                // Index padded to width 2 without decimals, then marking sort and number, then
                // rail position.
                var line = $"[{index,2:N0}]: {railProductGroup.MarkingSort}{railProductGroup.MarkingNumber} \t-pos:{railProductGroup.GetRailPosition()}";

                if (railProductGroup.IsPreequipped)
                {
                    line += "\t- PreEquipped";
                }
            }
        }
    }
}
