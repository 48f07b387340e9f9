/*
 * Identifies a trunking by its id and label and states its mounting type.
 */
using DataLayer.Portable.Catalog;

namespace RenroFen.Parameters
{
    public class HouseholdTrunkingDetailsParameter
    {
        public int Id { get; set; }

        public string TrunkingLabel { get; set; }

        public TrunkingMountingType TrunkingMountingType { get; set; }
    }
}
