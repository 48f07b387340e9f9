/*
 * Edges, initially -1, and leftmost product of one range in the free-space scan.
 */
using DataLayer.Portable.Installation;

namespace RenroFen.Algorithms.Data
{
    public class RailRange
    {
        public IRailProductGroup LeftMostProduct { get; set; }

        public decimal LeftEdgePosition { get; set; } = -1;

        public decimal RightEdgePosition { get; set; } = -1;
    }
}
