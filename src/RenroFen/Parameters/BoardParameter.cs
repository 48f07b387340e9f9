/*
 * Holds a distribution board node and a hint for going back several steps. Other board parameters
 * inherit from this type.
 */
using DataLayer.Portable.Installation;
using RenroFen.Hints;

namespace RenroFen.Parameters
{
    public class BoardParameter
    {
        public ProjectDistributionBoardNode DistributionBoardNode { get; set; }

        public MultipleBackStepsPresentationHint MultipleBackStepsPresentationHint { get; set; }
    }
}
