/*
 * Extends the board parameter with flags for a meter board and for a new board node.
 */
using RenroFen.Hints;

namespace RenroFen.Parameters
{
    public class BoardCreationParameter : BoardParameter
    {
        public bool IsMeterBoard { get; set; }

        public bool IsNewDistributionBoardNode { get; set; }
    }
}
