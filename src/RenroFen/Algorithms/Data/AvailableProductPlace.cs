/*
 * Result of a free-space search: rail position and list index, both default -1; IsValid needs both
 * non-negative.
 */
namespace RenroFen.Algorithms.Data
{
    public class AvailableProductPlace
    {
        public AvailableProductPlace(decimal position = -1, int index = -1)
        {
            PositionOnRail = position;
            IndexInItemList = index;
        }

        public decimal PositionOnRail { get; set; }

        public int IndexInItemList { get; set; }

        public bool IsValid => IndexInItemList >= 0 && PositionOnRail >= 0;
    }
}
