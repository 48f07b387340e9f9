/*
 * Moves a selected product group one step left or right along a distribution rail. It either swaps
 * the group with its direct neighbour or, when pre-equipped groups sit in between, jumps over them
 * to the next group that is not pre-equipped. Each direction has one decision routine that is
 * shared: the Do* method calls it to apply the move, and the Is*Possible method runs the same
 * checks with isMoving false and changes nothing. When widths differ, empty groups are counted at
 * half a module each to balance the space. The Swap* helpers then reorder RailProductsGroups and
 * recompute RailPosition as the previous position plus the previous width times 17.5.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenroFen.Models;
using RenroFen.Models.Events;

namespace RenroFen.ViewModels.Projects.DistributionBoard.Helpers
{
    public class MovingAlgorithm
    {
        /// <summary>
        /// Rail whose RailProductsGroups list is read and reordered in place; every routine
        /// dereferences it without a null check, so it must be assigned before any call.
        /// </summary>
        public DistributionRailModel DistributionRailModel { get; set; }

        /// <summary>
        /// When true, a pre-equipped group may still move if its product's electrical behaviour is
        /// Consumer; when false, pre-equipped groups never move.
        /// </summary>
        public bool IsConfigurableConsumerUnit { get; set; }

        /// <summary>
        /// Every path that returns false leaves the rail untouched, so a false result here matches
        /// what IsMovingToRightPossible reports.
        /// </summary>
        public bool DoMoveRight(RailProductGroupModel selectedRailProductGroupModel)
        {
            return MovingRightAlgorithm(selectedRailProductGroupModel, true);
        }
        /// <summary>
        /// Runs the same checks as DoMoveRight, but with isMoving false every reorder and position
        /// change is skipped.
        /// </summary>
        public bool IsMovingToRightPossible(RailProductGroupModel selectedRailProductGroupModel)
        {
            return MovingRightAlgorithm(selectedRailProductGroupModel, false);
        }

        /// <summary>
        /// Left-hand pair of the methods above, sharing MovingLeftAlgorithm in the same way.
        /// </summary>
        public bool DoMoveLeft(RailProductGroupModel selectedRailProductGroupModel)
        {
            return MovingLeftAlgorithm(selectedRailProductGroupModel, true);
        }
        public bool IsMovingToLeftPossible(RailProductGroupModel selectedRailProductGroupModel)
        {
            return MovingLeftAlgorithm(selectedRailProductGroupModel, false);
        }

        /// <summary>
        /// The first condition refuses pre-equipped groups, except Consumer products in a
        /// configurable consumer unit, and refuses a group that is already RightMostProduct.
        /// </summary>
        private bool MovingRightAlgorithm(RailProductGroupModel selectedRailProductGroupModel, bool isMoving)
        {
            var railProductsGroupsOnRailModel = DistributionRailModel.RailProductsGroups;

            if ((selectedRailProductGroupModel.IsPreequipped && !IsConfigurableConsumerUnit)
                || (selectedRailProductGroupModel.IsPreequipped && IsConfigurableConsumerUnit
                    && selectedRailProductGroupModel.Product.ElectricalBehavior != DataLayer.Portable.Catalog.ProductElectricalBehaviorType.Consumer)
                || selectedRailProductGroupModel == railProductsGroupsOnRailModel.RightMostProduct)
            {
                return false;
            }

            var oldIndexOfSelectedProduct = railProductsGroupsOnRailModel.IndexOf(selectedRailProductGroupModel);

            bool doMove;
            // The neighbour at index + 1 is read without a bounds check, relying on the rightmost
            // group having been refused above; whether that neighbour is pre-equipped picks the
            // strategy.
            if (railProductsGroupsOnRailModel[oldIndexOfSelectedProduct + 1].IsPreequipped)
            {
                doMove = MoveToRightWithPreequippedInbetween(selectedRailProductGroupModel, isMoving, oldIndexOfSelectedProduct);
            }
            else
            {
                doMove = SwapAdjacentSibling(isMoving, oldIndexOfSelectedProduct, ProductMovingDirection.Right);
            }

            return doMove;
            
        }

        /// <summary>
        /// The selected index plus two must still be on the rail, since index + 1 is the known
        /// pre-equipped neighbour. Widths in modules decide the case: equal widths swap directly,
        /// otherwise empty groups make up the difference.
        /// </summary>
        private bool MoveToRightWithPreequippedInbetween(RailProductGroupModel selectedRailProductGroupModel, bool isMoving, int indexOfSelectedProductGroupModel)
        {
            var railProductsGroupsOnRailModel = DistributionRailModel.RailProductsGroups;

            RailProductGroupModel swapWidthRailProductGroup = null;
            var swapWidthRailProductGroupIndex = -1;

            if((indexOfSelectedProductGroupModel + 2 ) >= railProductsGroupsOnRailModel.Count)
            {
                return false;
            }
            // Further pre-equipped groups are skipped, so the target may sit beyond several of
            // them.
            for (var i = indexOfSelectedProductGroupModel + 2; i < railProductsGroupsOnRailModel.Count; i++)
            {
                if (!railProductsGroupsOnRailModel[i].IsPreequipped)
                {
                    swapWidthRailProductGroup = railProductsGroupsOnRailModel[i];
                    swapWidthRailProductGroupIndex = i;
                    break;
                }
            }

            // Only pre-equipped groups lie to the right, so there is nothing to swap with.
            if (swapWidthRailProductGroup == null)
            {
                return false;
            }


            // Negative means the selected group is narrower than the target, positive means it is
            // wider.
            var widthCompare = decimal.Compare(selectedRailProductGroupModel.NumberModule, swapWidthRailProductGroup.NumberModule);

            if (widthCompare == 0)
            {
                if (isMoving)
                {
                    SwapWithSameWidthOnRight(selectedRailProductGroupModel, swapWidthRailProductGroup);
                }

                return true;
            }

            // The narrower selection leaves the wider target short of room, which is taken from
            // empty groups to the left of the selected group, each worth 0.5 module.
            if (widthCompare < 0)
            {
                var remainingWidth = swapWidthRailProductGroup.NumberModule - selectedRailProductGroupModel.NumberModule;

                var swapWithSmallerProducts = new List<RailProductGroupModel>();

                // Non-empty groups that are not pre-equipped are passed over without counting, and
                // a pre-equipped group ends the search with false. Example: a 1-module selection
                // and a 2-module target start remainingWidth at 1, which reaches 0 after the
                // second empty group.
                for (var i = indexOfSelectedProductGroupModel - 1;
                    i >= 0;
                    --i)
                {
                    var sibling = railProductsGroupsOnRailModel[i];

                    if (sibling.IsEmptyProduct())
                    {
                        remainingWidth -= 0.5m;

                        swapWithSmallerProducts.Add(sibling);

                        // The match must be exact; a difference that is not a multiple of 0.5, or
                        // one overshot below zero, never equals zero, so the loop runs out and
                        // returns false.
                        if (decimal.Compare(remainingWidth, decimal.Zero) == 0)
                        {
                            if (isMoving)
                            {
                                SwapWithSmallerOnRight(selectedRailProductGroupModel, swapWidthRailProductGroup, swapWithSmallerProducts);
                            }

                            return true;
                        }
                    }
                    else if (sibling.IsPreequipped)
                    {
                        return false;
                    }
                }

                return false;
            }
            else
            {
                // The selected group is wider, so the empty groups to be consumed are looked for
                // from the target rightwards.
                var remainingWidth = selectedRailProductGroupModel.NumberModule - swapWidthRailProductGroup.NumberModule;

                // A rightmost target has no groups after it to supply width, so the move is
                // refused.
                if (swapWidthRailProductGroup == railProductsGroupsOnRailModel.RightMostProduct)
                {
                    return false;
                }

                var swapWithLargerProducts = new List<RailProductGroupModel>();

                // The scan starts at the target itself: an empty target joins the list but does
                // not reduce remainingWidth, because its width is already in the difference.
                // Example: a selection of 2 modules and a target of 1 give remainingWidth 1, which
                // needs two further empty groups.
                for (var i = swapWidthRailProductGroupIndex;
                    i < railProductsGroupsOnRailModel.Count;
                    ++i)
                {
                    var sibling = railProductsGroupsOnRailModel[i];

                    if (sibling.IsEmptyProduct())
                    {
                        if (sibling != swapWidthRailProductGroup)
                        {
                            remainingWidth -= 0.5m;
                        }

                        swapWithLargerProducts.Add(sibling);
                        if (decimal.Compare(remainingWidth, decimal.Zero) == 0)
                        {
                            if (isMoving)
                            {
                                SwapWithLargerOnRight(selectedRailProductGroupModel, swapWidthRailProductGroup, swapWithLargerProducts);
                            }

                            return true;
                        }
                    }
                    else if (sibling.IsPreequipped)
                    {
                        return false;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Mirror of MovingRightAlgorithm that uses LeftMostProduct and the neighbour at index - 1,
        /// with the same pre-equipped rules.
        /// </summary>
        private bool MovingLeftAlgorithm(RailProductGroupModel selectedRailProductGroupModel, bool isMoving)
        {
            var railProductsGroupsOnRailModel = DistributionRailModel.RailProductsGroups;

            if ((selectedRailProductGroupModel.IsPreequipped && !IsConfigurableConsumerUnit)
                || (selectedRailProductGroupModel.IsPreequipped && IsConfigurableConsumerUnit 
                    && selectedRailProductGroupModel.Product.ElectricalBehavior != DataLayer.Portable.Catalog.ProductElectricalBehaviorType.Consumer)
                || selectedRailProductGroupModel == railProductsGroupsOnRailModel.LeftMostProduct)
            {
                return false;
            }

            var oldIndexOfSelectedProduct = railProductsGroupsOnRailModel.IndexOf(selectedRailProductGroupModel);

            // Reading index - 1 relies on the leftmost group having been refused above.
            if (railProductsGroupsOnRailModel[oldIndexOfSelectedProduct - 1].IsPreequipped)
            {
                return MoveToLeftWithPreequippedInbetween(selectedRailProductGroupModel, isMoving, oldIndexOfSelectedProduct);
            }
        
            return SwapAdjacentSibling(isMoving, oldIndexOfSelectedProduct, ProductMovingDirection.Left);

        }

        /// <summary>
        /// Mirror of the right-hand jump: it searches leftwards for the first group that is not
        /// pre-equipped and balances any width difference with empty groups.
        /// </summary>
        private bool MoveToLeftWithPreequippedInbetween(RailProductGroupModel selectedRailProductGroupModel, bool isMoving, int indexOfSelectedProductGroupModel)
        {
            var railProductsGroupsOnRailModel = DistributionRailModel.RailProductsGroups;

            RailProductGroupModel swapWidthRailProductGroup = null;
            var swapWidthRailProductGroupIndex = -1;

            // Indexes 0 to 2 return false before any search, so only a selected index of 3 or more
            // can jump left.
            if (indexOfSelectedProductGroupModel <= 2)
            {
                return false;
            }
            for (var i = indexOfSelectedProductGroupModel - 2; i >= 0; i--)
            {
                if (!railProductsGroupsOnRailModel[i].IsPreequipped)
                {
                    swapWidthRailProductGroup = railProductsGroupsOnRailModel[i];
                    swapWidthRailProductGroupIndex = i;
                    break;
                }
            }

            if (swapWidthRailProductGroup == null)
            {
                return false;
            }


            var widthCompare = decimal.Compare(selectedRailProductGroupModel.NumberModule, swapWidthRailProductGroup.NumberModule);

            if (widthCompare == 0)
            {
                if (isMoving)
                {
                    SwapWithSameWidthOnLeft(selectedRailProductGroupModel, swapWidthRailProductGroup);
                }

                return true;
            }

            // Narrower selection: the empty groups are taken from the selected group's own
            // position rightwards, so the wider target can take that place.
            if (widthCompare < 0)
            {
                var remainingWidth = swapWidthRailProductGroup.NumberModule - selectedRailProductGroupModel.NumberModule;

                var swapWithSmallerProducts = new List<RailProductGroupModel>();

                // The scan starts at the selected index itself, and Insert(0) stores the found
                // groups in descending rail order, which SwapWithSmallerOnLeft undoes by walking
                // the list backwards.
                for (var i = indexOfSelectedProductGroupModel;
                    i < railProductsGroupsOnRailModel.Count;
                    ++i)
                {
                    var sibling = railProductsGroupsOnRailModel[i];

                    if (sibling.IsEmptyProduct())
                    {
                        if (sibling != swapWidthRailProductGroup)
                        {
                            remainingWidth -= 0.5m;
                        }

                        swapWithSmallerProducts.Insert(0, sibling);

                        if (decimal.Compare(remainingWidth, decimal.Zero) == 0)
                        {
                            if (isMoving)
                            {
                                SwapWithSmallerOnLeft(selectedRailProductGroupModel, swapWidthRailProductGroup, swapWithSmallerProducts);
                            }

                            return true;
                        }
                    }
                    else if (sibling.IsPreequipped)
                    {
                        return false;
                    }
                }

                return false;
            }
            else
            {
                // Wider selection: empty groups are gathered leftwards from the target, with the
                // target included but its width not counted.
                var remainingWidth = selectedRailProductGroupModel.NumberModule - swapWidthRailProductGroup.NumberModule;

                // As in the right-hand case, the move is refused when the target is
                // RightMostProduct.
                if (swapWidthRailProductGroup == railProductsGroupsOnRailModel.RightMostProduct)
                {
                    return false;
                }

                var swapWithLargerProducts = new List<RailProductGroupModel>();

                // Scanning downwards with Insert(0) leaves the list in ascending rail order, so
                // toBeMovedItems[0] is the leftmost gathered group.
                for (var i = swapWidthRailProductGroupIndex;
                    i >= 0;
                    --i)
                {
                    var sibling = railProductsGroupsOnRailModel[i];

                    if (sibling.IsEmptyProduct())
                    {
                        if (sibling != swapWidthRailProductGroup)
                        {
                            remainingWidth -= 0.5m;
                        }

                        swapWithLargerProducts.Insert(0, sibling);
                        if (decimal.Compare(remainingWidth, decimal.Zero) == 0)
                        {
                            if (isMoving)
                            {
                                SwapWithLargerOnLeft(selectedRailProductGroupModel, swapWidthRailProductGroup, swapWithLargerProducts);
                            }

                            return true;
                        }
                    }
                    else if (sibling.IsPreequipped)
                    {
                        return false;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Both indexes are bounds-checked, so a selected index of -1 or a neighbour off either end
        /// returns false without changes.
        /// </summary>
        private bool SwapAdjacentSibling(bool isMoving, int indexOfSelected, ProductMovingDirection movingDirection)
        {
            if (movingDirection == ProductMovingDirection.None)
            {
                return false;
            }

            var indexOfSwappedProduct = movingDirection == ProductMovingDirection.Left
                    ? indexOfSelected - 1
                    : indexOfSelected + 1;

            var railProductsGroupsOnRailModel = DistributionRailModel.RailProductsGroups;

            if (indexOfSelected < 0 
                || indexOfSelected >= railProductsGroupsOnRailModel.Count 
                || indexOfSwappedProduct < 0 
                || indexOfSwappedProduct >= railProductsGroupsOnRailModel.Count)
            {
                return false;
            }

            if (isMoving)
            {
                var minIndex = Math.Min(indexOfSelected, indexOfSwappedProduct);
                var maxIndex = Math.Max(indexOfSelected, indexOfSwappedProduct);

                var first = railProductsGroupsOnRailModel[minIndex];
                var second = railProductsGroupsOnRailModel[maxIndex];

                // The pair starts at the lower slot's old position, and the other group follows
                // after the second group's width times 17.5. Example: first at 0 with 1 module and
                // second with 2 modules give second 0 and first 35.
                second.RailPosition = first.RailPosition;
                first.RailPosition = second.RailPosition + (second.NumberModule * 17.5m);
                // Moves the item at the higher index to the lower one, so the list order matches
                // the new positions.
                railProductsGroupsOnRailModel.MoveAnyProductByIndex(maxIndex, minIndex);
            }

            return true;
        }

        /// <summary>
        /// Completes a left jump where the selected group is narrower: the two groups trade places
        /// around the pre-equipped groups, then the gathered empty groups are placed at the
        /// target's old index and positions are recomputed.
        /// </summary>
        private void SwapWithSmallerOnLeft(RailProductGroupModel selected, RailProductGroupModel swappedProduct, List<RailProductGroupModel> toBeMovedItems)
        {
            if (selected == null || toBeMovedItems == null || !toBeMovedItems.Any())
            {
                return;
            }

            var railProductsGroupsOnRailModel = DistributionRailModel.RailProductsGroups;

            // Taken as a maximum, so it does not depend on the list's order; it bounds the
            // position rebuild below.
            var lastIndex = -1;

            foreach (var item in toBeMovedItems)
            {
                lastIndex = lastIndex == -1 ? railProductsGroupsOnRailModel.IndexOf(item) : Math.Max(lastIndex, railProductsGroupsOnRailModel.IndexOf(item));
            }

            var selectedIndex = railProductsGroupsOnRailModel.IndexOf(selected);
            var swappedProductIndex = railProductsGroupsOnRailModel.IndexOf(swappedProduct);

            // The selected group comes from the right, so moving it to just after the target
            // leaves the target's index unchanged; the target then goes to the selected group's
            // old index.
            railProductsGroupsOnRailModel.MoveAnyProductByIndex(selectedIndex, swappedProductIndex + 1);
            railProductsGroupsOnRailModel.MoveAnyProductByIndex(swappedProductIndex, selectedIndex);

            var newIndex = 0;

            // The list is in descending rail order, so walking it backwards moves the empty groups
            // in ascending order into consecutive slots starting at the target's old index.
            for (var i = toBeMovedItems.Count - 1;
                i >= 0;
                --i)
            {
                var productGroup = toBeMovedItems[i];

                if (productGroup.IsEmptyProduct())
                {
                    var oldIndex = railProductsGroupsOnRailModel.IndexOf(productGroup);
                    railProductsGroupsOnRailModel.MoveAnyProductByIndex(oldIndex, swappedProductIndex + newIndex);
                    newIndex++;
                }
            }

            // Index 0 is set to zero, and each group that is not pre-equipped starts where the
            // previous one ends (previous position plus modules times 17.5). Pre-equipped groups
            // keep their fixed positions.
            for (var i = swappedProductIndex;
                i <= lastIndex;
                ++i)
            {
                if (i == 0)
                {
                    railProductsGroupsOnRailModel[i].RailPosition = decimal.Zero;
                }

                if (i != 0 && !railProductsGroupsOnRailModel[i].IsPreequipped)
                {
                    railProductsGroupsOnRailModel[i].RailPosition = railProductsGroupsOnRailModel[i - 1].RailPosition +
                                                                    railProductsGroupsOnRailModel[i - 1].NumberModule *
                                                                    17.5m;
                }
            }
        }

        /// <summary>
        /// Right-hand counterpart of SwapWithSmallerOnLeft: the empty groups gathered left of the
        /// selected group are moved to the target's old index, and positions are rebuilt from the
        /// leftmost of them up to that index.
        /// </summary>
        private void SwapWithSmallerOnRight(RailProductGroupModel selected, RailProductGroupModel swappedProduct, List<RailProductGroupModel> toBeMovedItems)
        {
            if (selected == null || toBeMovedItems == null || !toBeMovedItems.Any())
            {
                return;
            }

            var railProductsGroupsOnRailModel = DistributionRailModel.RailProductsGroups;

            // The leftmost gathered group is the start of the range whose positions change.
            var firstIndex = -1;

            foreach (var item in toBeMovedItems)
            {
                firstIndex = firstIndex == -1 ? railProductsGroupsOnRailModel.IndexOf(item) : Math.Min(firstIndex, railProductsGroupsOnRailModel.IndexOf(item));
            }

            var selectedIndex = railProductsGroupsOnRailModel.IndexOf(selected);

            var swappedIndex = railProductsGroupsOnRailModel.IndexOf(swappedProduct);

            // Shifts the selected device past the pre-equipped devices to the swap target's index,
            // then brings the swap target, now just before it, into the selected device's old index.
            railProductsGroupsOnRailModel.MoveAnyProductByIndex(selectedIndex, swappedIndex);
            railProductsGroupsOnRailModel.MoveAnyProductByIndex(swappedIndex - 1, selectedIndex);

            // This list was gathered leftwards, so walking it from the end visits the empty groups
            // in ascending rail order, and each is reinserted at swappedIndex.
            for (var i = toBeMovedItems.Count - 1; i >= 0; --i)
            {
                var emptyProductGroup = toBeMovedItems[i];
                if (emptyProductGroup.IsEmptyProduct())
                {
                    var oldIndex = railProductsGroupsOnRailModel.IndexOf(emptyProductGroup);
                    railProductsGroupsOnRailModel.MoveAnyProductByIndex(oldIndex, swappedIndex);
                }
            }

            // Same position rule as the other swaps, applied from firstIndex to swappedIndex.
            for (var i = firstIndex;
                i <= swappedIndex;
                ++i)
            {
                if (i == 0)
                {
                    railProductsGroupsOnRailModel[i].RailPosition = decimal.Zero;
                }

                if (i != 0 && !railProductsGroupsOnRailModel[i].IsPreequipped)
                {
                    railProductsGroupsOnRailModel[i].RailPosition = railProductsGroupsOnRailModel[i - 1].RailPosition +
                                                                    railProductsGroupsOnRailModel[i - 1].NumberModule *
                                                                    17.5m;
                }
            }
        }

        /// <summary>
        /// Equal widths let the two groups simply exchange RailPosition values, so nothing between
        /// them, including the pre-equipped groups, needs a new position.
        /// </summary>
        private void SwapWithSameWidthOnRight(RailProductGroupModel selected, RailProductGroupModel swapped)
        {
            var railProductsGroupsOnRailModel = DistributionRailModel.RailProductsGroups;

            // Equals on two boxed decimals compares their values, so 1.0 and 1 count as equal.
            if (!Equals(selected.NumberModule, swapped.NumberModule))
            {
                return;
            }

            var selectedIndex = railProductsGroupsOnRailModel.IndexOf(selected);
            var swappedIndex = railProductsGroupsOnRailModel.IndexOf(swapped);

            var tempRailProductIndex = selected.RailPosition;

            selected.RailPosition = swapped.RailPosition;
            swapped.RailPosition = tempRailProductIndex;

            // Taking each call as moving the item at the first index to the second, [S, P, T] with
            // S at 0 and T at 2 becomes [P, S, T] and then [T, P, S].
            railProductsGroupsOnRailModel.MoveAnyProductByIndex(selectedIndex, swappedIndex - 1);
            railProductsGroupsOnRailModel.MoveAnyProductByIndex(swappedIndex, selectedIndex);
        }

        private void SwapWithSameWidthOnLeft(RailProductGroupModel selected, RailProductGroupModel swapped)
        {
            var railProductsGroupsOnRailModel = DistributionRailModel.RailProductsGroups;

            if (!Equals(selected.NumberModule, swapped.NumberModule))
            {
                return;
            }

            var selectedIndex = railProductsGroupsOnRailModel.IndexOf(selected);
            var swappedIndex = railProductsGroupsOnRailModel.IndexOf(swapped);

            // As in the right-hand variant, positions are swapped because the widths are equal.
            var tempRailProductIndex = selected.RailPosition;

            selected.RailPosition = swapped.RailPosition;
            swapped.RailPosition = tempRailProductIndex;

            // Traced the same way, [T, P, S] with T at 0 and S at 2 becomes [S, T, P] and then [S,
            // P, T].
            railProductsGroupsOnRailModel.MoveAnyProductByIndex(selectedIndex, swappedIndex);
            railProductsGroupsOnRailModel.MoveAnyProductByIndex(swappedIndex + 1, selectedIndex);
        }

        /// <summary>
        /// Completes a right jump where the selected group is wider: it goes to just before the
        /// target, a non-empty target takes its old index, and the gathered empty groups refill the
        /// slots from that index on.
        /// </summary>
        private void SwapWithLargerOnRight(RailProductGroupModel selectedProduct, RailProductGroupModel swappedProduct, List<RailProductGroupModel> toBeMovedItems)
        {
            if (selectedProduct == null || toBeMovedItems == null || !toBeMovedItems.Any())
            {
                return;
            }

            var railProductsGroupsOnRailModel = DistributionRailModel.RailProductsGroups;

            // This list was filled in ascending rail order, so its last element is the rightmost
            // group whose position may change.
            var lastIndex = railProductsGroupsOnRailModel.IndexOf(toBeMovedItems[toBeMovedItems.Count - 1]);

            // Falls back to the first gathered group when no target is passed.
            var firstProductGroupModel = swappedProduct ?? toBeMovedItems[0];
            var swappedFirstIndex = railProductsGroupsOnRailModel.IndexOf(firstProductGroupModel);

            var affectedIndex = railProductsGroupsOnRailModel.IndexOf(selectedProduct);

            railProductsGroupsOnRailModel.MoveAnyProductByIndex(affectedIndex, swappedFirstIndex - 1);

            // An empty target is itself in toBeMovedItems, so it is placed by the loop below
            // instead.
            if (swappedProduct != null && !swappedProduct.IsEmptyProduct())
            {
                railProductsGroupsOnRailModel.MoveAnyProductByIndex(swappedFirstIndex, affectedIndex);
            }

            var newIndex = 0;
            // Each empty group is inserted one slot further right than the last, starting at the
            // selected group's old index, which keeps their relative order.
            foreach (var productGroup in toBeMovedItems)
            {
                if (productGroup.IsEmptyProduct())
                {
                    var indexOnRail = railProductsGroupsOnRailModel.IndexOf(productGroup);
                    railProductsGroupsOnRailModel.MoveAnyProductByIndex(indexOnRail, affectedIndex + newIndex);
                    newIndex++;
                }
            }

            // Positions are rebuilt from the selected group's old index to the rightmost gathered
            // index, and pre-equipped groups are left in place.
            for (var i = affectedIndex; 
                i <= lastIndex;
                ++i)
            {
                var productGroup = railProductsGroupsOnRailModel[i];

                if (i == 0)
                {
                    productGroup.RailPosition = decimal.Zero;
                }

                if (i != 0 && !productGroup.IsPreequipped)
                {
                    var previousProductGroup = railProductsGroupsOnRailModel[i - 1];
                    productGroup.RailPosition = previousProductGroup.RailPosition + (previousProductGroup.NumberModule * 17.5m);
                }
            }
        }

        /// <summary>
        /// Left-hand counterpart of SwapWithLargerOnRight: the selected group goes just after the
        /// target, a non-empty target takes its old index, and each empty group is reinserted at
        /// that old index.
        /// </summary>
        private void SwapWithLargerOnLeft(RailProductGroupModel selectedProduct, RailProductGroupModel swappedProduct, List<RailProductGroupModel> toBeMovedItems)
        {
            if (selectedProduct == null || toBeMovedItems == null || !toBeMovedItems.Any())
            {
                return;
            }

            var railProductsGroupsOnRailModel = DistributionRailModel.RailProductsGroups;

            // This list is in ascending rail order, so its first element is the leftmost group
            // whose position may change.
            var firstindex = railProductsGroupsOnRailModel.IndexOf(toBeMovedItems[0]);

            var lastProductGroupModel = swappedProduct ?? toBeMovedItems[toBeMovedItems.Count - 1];
            var swappedLastIndex = railProductsGroupsOnRailModel.IndexOf(lastProductGroupModel);

            var affectedIndex = railProductsGroupsOnRailModel.IndexOf(selectedProduct);

            // The selected group comes from the right, so moving it does not shift the target, and
            // it lands directly after the target.
            railProductsGroupsOnRailModel.MoveAnyProductByIndex(affectedIndex, swappedLastIndex + 1);

            if (swappedProduct != null && !swappedProduct.IsEmptyProduct())
            {
                railProductsGroupsOnRailModel.MoveAnyProductByIndex(swappedLastIndex, affectedIndex);
            }
            
            foreach (var productGroup in toBeMovedItems)
            {
                if (productGroup.IsEmptyProduct())
                {
                    var indexOnRail = railProductsGroupsOnRailModel.IndexOf(productGroup);
                    railProductsGroupsOnRailModel.MoveAnyProductByIndex(indexOnRail, affectedIndex);
                }
            }

            // Positions are rebuilt from the leftmost gathered group up to the selected group's
            // old index.
            for (var i = firstindex;
                i <= affectedIndex;
                ++i)
            {
                var productGroup = railProductsGroupsOnRailModel[i];

                if (i == 0)
                {
                    productGroup.RailPosition = decimal.Zero;
                }

                if (i != 0 && !productGroup.IsPreequipped)
                {
                    var previousProductGroup = railProductsGroupsOnRailModel[i - 1];
                    productGroup.RailPosition = previousProductGroup.RailPosition + (previousProductGroup.NumberModule * 17.5m);
                }
            }

        }
    }
}
