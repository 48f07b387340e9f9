/*
 * Places product IdProduct at a row and column, with an extra Index value; all four are plain ints
 * that start at 0.
 */
using DataLayer.Portable.Installation;

namespace DataLayer.Storage.Installation
{
    public class HouseholdTrunkingCoordinate : IHouseholdTrunkingCoordinate
    {
        public int IdProduct { get; set; }

        public int Row { get; set; }

        public int Column { get; set; }

        public int Index { get; set; }
    }
}
