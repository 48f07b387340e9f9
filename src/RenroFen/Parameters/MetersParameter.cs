/*
 * Carries only the tree node that is to be moved.
 */
using RenroFen.Models;

namespace RenroFen.Parameters
{
    public class MetersParameter
    {
        public TreeNodeModel NodeToMove { get; set; }
    }
}
