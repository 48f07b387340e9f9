/*
 * Spacing checks that choose a strategy by board orientation, fixed at construction. Right-to-left
 * boards delegate to a new ConsumerUnitProductSpacingAlgorithm per call; other boards use rules
 * based on the run of empty groups at the end of the list.
 */
using System.Collections.Generic;
using RenroFen.Algorithms.ConsumerUnit;
using DataLayer.Portable.Installation;
using RenroFen.Extensions;

namespace RenroFen.Algorithms
{
    public class RailProductSpacingAlgorithm
    {
        private readonly bool _isRightToLeftBoard;

        public RailProductSpacingAlgorithm(bool isRightToLeftBoard = false)
        {
            _isRightToLeftBoard = isRightToLeftBoard;
        }

        public bool CheckSpaceForReplacement(decimal newProductWidthInModule, IRailProductGroup currentRailProductGroup, IList<IRailProductGroup> railProductGroups)
        {
            var numberModuleDelta = (newProductWidthInModule - currentRailProductGroup.GetProduct().NumberModule);
            // Shrinking or keeping the size always fits.
            if (numberModuleDelta <= 0)
            {
                return true;
            }

            if (_isRightToLeftBoard)
            {
                var consumerUnitSpacingAlgo = new ConsumerUnitProductSpacingAlgorithm();
                return consumerUnitSpacingAlgo.CheckAvailableSpaceForProductReplacement(newProductWidthInModule, currentRailProductGroup, railProductGroups);
            }

            // Each trailing empty group counts as half a module; e.g. growing by 1 module needs
            // two. Meeting a product first, or a delta that never reaches exactly zero, returns
            // false.
            for (int i = railProductGroups.Count - 1; i >= 0; i--)
            {
                if (!railProductGroups[i].IsEmptyProduct())
                {
                    break;
                }

                numberModuleDelta = (numberModuleDelta - 0.5m);
                if (numberModuleDelta == 0m)
                {
                    return true;
                }
            }

            return false;
        }

        public int FindIndexOfAvailableSpaceFor(IRailProductGroup railProductGroup, IList<IRailProductGroup> railProductGroups)
        {
            int indexOfAvailableSpaceFor;
            if (_isRightToLeftBoard)
            {
                var consumerUnitSpacingAlgo = new ConsumerUnitProductSpacingAlgorithm();
                indexOfAvailableSpaceFor = consumerUnitSpacingAlgo.FindIndexOfAvailableSpaceFor(railProductGroup, railProductGroups);

            }
            else
            {
                // Steps back over adjacent empty pairs to the start of the trailing run; e.g. a
                // list of 9 with empties at 5 to 8 gives 5. A single trailing empty or none keeps
                // the last index, and an empty list gives -1.
                var index = railProductGroups.Count - 1;
                while (index > 0 && railProductGroups[index].IsEmptyProduct() && railProductGroups[index - 1].IsEmptyProduct())
                {
                    index--;
                }
                indexOfAvailableSpaceFor = index;
            }

            return indexOfAvailableSpaceFor;
        }
    }
}
