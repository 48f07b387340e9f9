/*
 * Checks a household trunking layout for placement rules and returns the first rule broken, or
 * null when the layout passes. The layout is a flat product list stored column by column, and a
 * null entry is an empty slot. CheckRules resets the per-call fields, then runs the enclosure
 * grouping check, the element adjacency check, the control panel check and the communication box
 * check in that order, and each runs only while no result has been found. The adjacency check is
 * also what records the control panel and communication box indexes, so it must run before the
 * last two checks, which read those indexes.
 */
using DataLayer.Portable.Catalog;
using Message.Portable.Resources;
using RenroFen.Models.HouseholdTrunking;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenroFen.Services.Implementation.Projects
{
    public class HouseholdTrunkingRuleCheckerService : IHouseholdTrunkingRuleCheckerService
    {
        /// <summary>
        /// Marks an index or neighbour position that does not exist; every out-of-range helper
        /// below treats it as outside the layout.
        /// </summary>
        private const int ConstantNotFound = -1;
        private const int ConstantNone = -1;

        /// <summary>
        /// Set by CheckAdjacentElementRules and left at ConstantNotFound when that element is
        /// absent or the check was never reached.
        /// </summary>
        private int _controlPanelIndex;
        private int _communicationBoxIndex;
        private IList<IProduct> _layoutItemProducts;
        private int _layoutItemCount;
        private int _layoutRowCount;
        private int _layoutColumnCount;
        /// <summary>
        /// Enclosure indexes joined into one connected run by CheckAdjacentEnclosureRules, which
        /// compares their count with the total enclosure count to detect a second run.
        /// </summary>
        private List<int> _groupedEnclosureIndexes;

        /// <summary>
        /// columnCount must not be zero, or the row count division throws DivideByZeroException;
        /// only a value of 2 gives a second column in the enclosure check.
        /// </summary>
        public InfringementResult CheckRules(IList<IProduct> layoutItemProducts, int columnCount)
        {
            InfringementResult infringementResult = null;
            _layoutItemProducts = layoutItemProducts;
            _layoutColumnCount = columnCount;
            _layoutItemCount = _layoutItemProducts.Count;
            // Items are column-major: with 6 items and 2 columns, rowCount is 3, so column A holds
            // indexes 0 to 2 and column B holds 3 to 5.
            _layoutRowCount = _layoutItemCount / columnCount;
            _controlPanelIndex = ConstantNotFound;
            _communicationBoxIndex = ConstantNotFound;
            _groupedEnclosureIndexes = new List<int>();

            infringementResult = CheckAdjacentEnclosureRules();

            if (infringementResult == null)
            {
                infringementResult = CheckAdjacentElementRules();
            }

            if (infringementResult == null && _controlPanelIndex != ConstantNotFound)
            {
                infringementResult = CheckControlPanelRules();
            }

            if (infringementResult == null && _communicationBoxIndex != ConstantNotFound)
            {
                infringementResult = CheckCommunicationBoxRules();
            }

            return infringementResult;
        }

        /// <summary>
        /// An index outside the list, including ConstantNotFound, is never an enclosure.
        /// </summary>
        private bool IsProductEnclosureAt(int index)
        {
            if (index < 0 || index >= _layoutItemCount) { return false; }
            return IsProductEnclosure(_layoutItemProducts[index]);
        }

        /// <summary>
        /// A communication box flagged as an enclosure does not count as one.
        /// </summary>
        private bool IsProductEnclosure(IProduct product)
        {
            if (product == null) { return false; }
            return product.IsEnclosure && !product.IsCommunicationBox;
        }

        private bool IsProductControlPanel(IProduct product)
        {
            if (product == null) { return false; }
            return product.IsControlPanel;
        }


        /// <summary>
        /// An index outside the list counts as empty, so a missing neighbour does not stop an
        /// element from being judged isolated.
        /// </summary>
        private bool IsProductEmptyAt(int index)
        {
            if (index < 0 || index >= _layoutItemCount) { return true; }
            return IsProductEmpty(_layoutItemProducts[index]);
        }

        private bool IsProductEmpty(IProduct product)
        {
            return product == null;
        }

        /// <summary>
        /// Requires each communication box and control panel to touch something, and at least one
        /// of their neighbours to be an enclosure; the indexes it records are reused by the later
        /// checks.
        /// </summary>
        private InfringementResult CheckAdjacentElementRules()
        {
            InfringementResult infringementResult = null;

            // The stored index is overwritten on each match until both kinds have been seen, so
            // with several of one kind it keeps the last one found before the scan stops.
            for (int i = 0; i < _layoutItemCount; i++)
            {
                IProduct product = _layoutItemProducts[i];
                if (product != null)
                {
                    if (product.IsCommunicationBox)
                    {
                        _communicationBoxIndex = i;
                    }
                    else if (product.IsControlPanel)
                    {
                        _controlPanelIndex = i;
                    }

                    if (_controlPanelIndex != ConstantNotFound && _communicationBoxIndex != ConstantNotFound)
                        break;
                }
            }

            // With neither element present there is nothing to check, and both indexes stay
            // ConstantNotFound, so CheckRules also skips the last two checks.
            if ((_controlPanelIndex == ConstantNotFound) && (_communicationBoxIndex == ConstantNotFound))
                return null;

            List<int> communicationBoxPositions = new List<int>();
            List<int> controlPanelPositions = new List<int>();

            if (_communicationBoxIndex != ConstantNotFound)
            {
                // Same row in the other column, wrapping back to column A: with 6 items and
                // rowCount 3, index 1 gives 4 and index 4 gives 7 % 6 = 1. With one column
                // rowCount equals the item count, so this yields the element's own index, which is
                // never empty.
                int commBoxTop = (_communicationBoxIndex + _layoutRowCount) % _layoutItemCount;
                // Previous position in the same column, or ConstantNotFound when the box is first
                // in column A (index 0) or column B (index rowCount).
                int commBoxLeft = (_communicationBoxIndex > 0 && _communicationBoxIndex != _layoutRowCount) ? _communicationBoxIndex - 1 : ConstantNotFound;
                // Next position in the same column, or ConstantNotFound when the box is last in
                // column A or column B.
                int commBoxRight = (_communicationBoxIndex != _layoutRowCount - 1 && _communicationBoxIndex != _layoutItemCount - 1) ? _communicationBoxIndex + 1 : ConstantNotFound;

                // An element with all three neighbours empty stands alone and is reported at once.
                if (IsProductEmptyAt(commBoxTop) && IsProductEmptyAt(commBoxLeft) && IsProductEmptyAt(commBoxRight))
                {
                    infringementResult = new InfringementResult(_communicationBoxIndex, AppResources.HouseholdTrunkingLayoutInfridgeMessageAdjacently);
                }
                else
                {
                    // The modulo result is never negative, so this position is always kept, unlike
                    // the two side positions.
                    communicationBoxPositions.Add(commBoxTop);
                    if (commBoxLeft != ConstantNotFound) communicationBoxPositions.Add(commBoxLeft);
                    if (commBoxRight != ConstantNotFound) communicationBoxPositions.Add(commBoxRight);
                }
            }

            // The control panel is examined only if the communication box did not already fail.
            if (infringementResult == null && _controlPanelIndex != ConstantNotFound)
            {
                int controlPanelTop = (_controlPanelIndex + _layoutRowCount) % _layoutItemCount;
                int controlPanelLeft = (_controlPanelIndex > 0 && _controlPanelIndex != _layoutRowCount) ? _controlPanelIndex - 1 : ConstantNotFound;
                int controlPanelRight = (_controlPanelIndex != _layoutRowCount - 1 && _controlPanelIndex != _layoutItemCount - 1) ? _controlPanelIndex + 1 : ConstantNotFound;

                if (IsProductEmptyAt(controlPanelTop) && IsProductEmptyAt(controlPanelLeft) && IsProductEmptyAt(controlPanelRight))
                {
                    infringementResult = new InfringementResult(_controlPanelIndex, AppResources.HouseholdTrunkingLayoutInfridgeMessageAdjacently);
                }
                else
                {
                    controlPanelPositions.Add(controlPanelTop);
                    if (controlPanelLeft != ConstantNotFound) controlPanelPositions.Add(controlPanelLeft);
                    if (controlPanelRight != ConstantNotFound) controlPanelPositions.Add(controlPanelRight);
                }
            }

            // Both elements may be next to something, but at least one neighbour of either one
            // must be an enclosure. Otherwise the lower index of the elements present is reported.
            // The earlier return guarantees that at least one of the two indexes is valid, and a
            // missing element's -1 is skipped.
            if (infringementResult == null && !controlPanelPositions.Union(communicationBoxPositions).Any(value => value != ConstantNotFound && IsProductEnclosureAt(value)))
            {
                // With the communication box at 4 and the control panel at 2, index 2 is reported.
                int reportedIndex = _communicationBoxIndex == ConstantNotFound ? _controlPanelIndex : _controlPanelIndex == ConstantNotFound ? _communicationBoxIndex : Math.Min(_communicationBoxIndex, _controlPanelIndex);
                infringementResult = new InfringementResult(reportedIndex, AppResources.HouseholdTrunkingLayoutInfridgeMessageAdjacently);
            }
            return infringementResult;
        }

        /// <summary>
        /// Walks the rows from top to bottom, building one connected run of enclosures, and reports
        /// when the run ends while other enclosures remain outside it.
        /// </summary>
        private InfringementResult CheckAdjacentEnclosureRules()
        {
            InfringementResult infringementResult = null;

            int previousColEnclosureIndexA = ConstantNotFound;
            int previousColEnclosureIndexB = ConstantNotFound;
            bool hasSetColIndexes = false;

            for (int rowIndex = 0; rowIndex < _layoutRowCount; rowIndex++)
            {
                int currColItemIndexA = rowIndex;
                // With one column this is ConstantNotFound, which IsProductEnclosureAt rejects, so
                // only column A is walked.
                int currColItemIndexB = _layoutColumnCount == 2 ? rowIndex + _layoutRowCount : ConstantNotFound;
                int currColEnclosureIndexA = ConstantNotFound;
                int currColEnclosureIndexB = ConstantNotFound;

                if (IsProductEnclosureAt(currColItemIndexA))
                {
                    // Before the run starts, any enclosure joins it; afterwards one joins only if
                    // the row above in the same column held an enclosure.
                    if (!hasSetColIndexes || previousColEnclosureIndexA != ConstantNotFound)
                    {
                        _groupedEnclosureIndexes.Add(currColItemIndexA);
                    }
                    currColEnclosureIndexA = currColItemIndexA;
                }

                if (IsProductEnclosureAt(currColItemIndexB))
                {
                    if (!hasSetColIndexes || previousColEnclosureIndexB != ConstantNotFound)
                    {
                        _groupedEnclosureIndexes.Add(currColItemIndexB);
                    }
                    currColEnclosureIndexB = currColItemIndexB;
                }

                if (hasSetColIndexes)
                {

                    // The two branches below join an enclosure sideways: a cell whose column had
                    // no enclosure in the row above joins when the other column of the same row
                    // also holds one.
                    if (previousColEnclosureIndexB == ConstantNotFound && currColItemIndexB != ConstantNotFound && currColEnclosureIndexA == currColItemIndexA && currColEnclosureIndexB == currColItemIndexB)
                    {
                        _groupedEnclosureIndexes.Add(currColItemIndexB);
                    }

                    if (previousColEnclosureIndexA == ConstantNotFound && currColEnclosureIndexB == currColItemIndexB && currColEnclosureIndexA == currColItemIndexA)
                    {
                        _groupedEnclosureIndexes.Add(currColItemIndexA);
                    }

                }

                if (!hasSetColIndexes)
                {
                    // Becomes true with the first grouped enclosure and is not reset afterwards.
                    hasSetColIndexes = _groupedEnclosureIndexes.Any();
                }

                // A run ends when the previous row held an enclosure but neither column continues
                // it in this row.
                if (previousColEnclosureIndexA != ConstantNotFound || previousColEnclosureIndexB != ConstantNotFound)
                {
                    bool prevRowHasEnclosureA = previousColEnclosureIndexA != ConstantNotFound && currColEnclosureIndexA != ConstantNotFound;
                    bool prevRowHasEnclosureB = previousColEnclosureIndexB != ConstantNotFound && currColEnclosureIndexB != ConstantNotFound;

                    if (!prevRowHasEnclosureA && !prevRowHasEnclosureB)
                    {
                        // The same enclosure test as IsProductEnclosure, counted over the whole
                        // layout.
                        int totalEnclosureCount = _layoutItemProducts.Count(p => p != null && p.IsEnclosure && !p.IsCommunicationBox);

                        // We found at least one enclosure that isn't grouped to either left or right
                        if (_groupedEnclosureIndexes.Count() != totalEnclosureCount)
                        {
                            // Stays ConstantNotFound if the scan below finds no enclosure.
                            int firstColIndex = ConstantNotFound;

                            // Only a single enclosure has been grouped, so it is reported.
                            if (_groupedEnclosureIndexes.Count() == 1)
                            {
                                firstColIndex = _groupedEnclosureIndexes.First();
                            }
                            else
                            {
                                // Scans down column A from the current row, then jumps to column B
                                // at the same row. Example: 8 items in 2 columns (rowCount 4) with
                                // enclosures at 0, 1 and 3: the run ends at row 2 with 2 of 3
                                // grouped, and the scan moves from 2 to 3 and reports 3.
                                for (int i = currColItemIndexA, j = _layoutRowCount - 1; i < _layoutItemCount;)
                                {
                                    IProduct product = _layoutItemProducts[i];
                                    if (product != null && product.IsEnclosure && !product.IsCommunicationBox)
                                    {
                                        firstColIndex = i;
                                        break;
                                    }

                                    if (i == j && _layoutColumnCount == 2)
                                    {
                                        i = currColItemIndexB;
                                    }
                                    else
                                    {
                                        i += 1;
                                    }
                                }
                            }
                            infringementResult = new InfringementResult(firstColIndex, AppResources.HouseholdTrunkingLayoutInfridgeMessageEnclosureAdjacently);
                            // Stops at the first ended run that leaves enclosures outside the
                            // group.
                            break;
                        }

                    }
                }

                // Carried into the next row so that vertical continuation can be tested.
                previousColEnclosureIndexA = currColEnclosureIndexA;
                previousColEnclosureIndexB = currColEnclosureIndexB;
            }

            return infringementResult;
        }

        /// <summary>
        /// A control panel that is not first or last in either column fails when the positions
        /// before and after it in its column are both occupied.
        /// </summary>
        private InfringementResult CheckControlPanelRules()
        {
            InfringementResult infringementResult = null;

            bool isControlPanelInCorner = _controlPanelIndex == 0 || _controlPanelIndex == _layoutRowCount || _controlPanelIndex == _layoutRowCount - 1 || _controlPanelIndex == _layoutItemCount - 1;

            if (!isControlPanelInCorner)
            {
                // Not being first or last in its column keeps both index - 1 and index + 1 inside
                // the list.
                IProduct leftProduct = _layoutItemProducts[_controlPanelIndex - 1];
                IProduct rightProduct = _layoutItemProducts[_controlPanelIndex + 1];

                if (!IsProductEmpty(leftProduct) && !IsProductEmpty(rightProduct))
                {
                    infringementResult = new InfringementResult(_controlPanelIndex, AppResources.HouseholdTrunkingLayoutInfridgeMessageControlPanel);
                }
            }
            return infringementResult;
        }

        /// <summary>
        /// A communication box that is not first or last in either column fails when it sits
        /// between two enclosures, or between an enclosure and a control panel.
        /// </summary>
        private InfringementResult CheckCommunicationBoxRules()
        {
            InfringementResult infringementResult = null;
            bool isCommBoxInCorner = _communicationBoxIndex == 0 || _communicationBoxIndex == _layoutRowCount || _communicationBoxIndex == _layoutRowCount - 1 || _communicationBoxIndex == _layoutItemCount - 1;
            string infringementMessage = null;

            if (!isCommBoxInCorner)
            {
                IProduct leftProduct = _layoutItemProducts[_communicationBoxIndex - 1];
                IProduct rightProduct = _layoutItemProducts[_communicationBoxIndex + 1];
                // The between-enclosures message takes precedence; the mixed enclosure and control
                // panel case is tested only when it does not apply.
                if (IsProductEnclosure(leftProduct) && IsProductEnclosure(rightProduct))
                {
                    infringementMessage = AppResources.HouseholdTrunkingLayoutInfridgeMessageCommunicationBoxBetweenEnclosures;
                }
                else if ((IsProductEnclosure(leftProduct) && IsProductControlPanel(rightProduct)) || (IsProductControlPanel(leftProduct) && IsProductEnclosure(rightProduct)))
                {
                    infringementMessage = AppResources.HouseholdTrunkingLayoutInfridgeMessageCommunicationBox;
                }
            }

            if (infringementMessage != null)
            {
                infringementResult = new InfringementResult(_communicationBoxIndex, infringementMessage);
            }

            return infringementResult;
        }
    }
}
