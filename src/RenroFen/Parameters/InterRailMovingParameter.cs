/*
 * Holds the destination rail order and position for a move between rails.
 */
namespace RenroFen.Parameters
{
    public class InterRailMovingParameter
    {
        public int DestinationRailOrder { get; set; }

        public int DestinationRailPosition { get; set; }
    }
}
