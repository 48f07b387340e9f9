/*
 * Carries manual and labeling mode flags plus a hint for going back several views at once.
 */
using RenroFen.Hints;

namespace RenroFen.Parameters
{
    public class BaseRailedBoardMainParameter
    {
        public bool IsManualMode { get; set; }

        public bool IsLabelingMode { get; set; }

        public MultipleBackStepsPresentationHint MultipleBackStepsPresentationHint { get; set; }
    }
}
