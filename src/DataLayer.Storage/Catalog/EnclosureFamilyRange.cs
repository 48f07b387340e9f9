/*
 * Maps one row of the EnclosureFamilyRange table, keyed by IdEnclosureFamilyRange. It holds
 * display data, ordering, flags and rail limits for an enclosure family range.
 * ModulePerRailCountList is kept as raw text, and nothing here parses it.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("EnclosureFamilyRange")]
    public class EnclosureFamilyRange : GuidBasedObject, IEnclosureFamilyRange
    {
        [PrimaryKey, Column(@"IdEnclosureFamilyRange")]
        public int Id { get; set; }
        public int Order { get; set; }
        public string Name { get; set; }
        public string Label { get; set; }
        public bool IsDefault { get; set; }
        public bool HasPrecutPaper { get; set; }
        public bool IsBusbarCompatible { get; set; }
        public bool IsVisible { get; set; }
        public int DistributionBoardMaximumRailCount { get; set; }
        public string ModulePerRailCountList { get; set; }
        public bool IsVision { get; set; }
    }
}
