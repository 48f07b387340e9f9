/*
 * Link row placing a sub enclosure family range under an enclosure family range. Order ranks the
 * subs within one parent, and IsDefault marks the sub to preselect.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("EnclosureFamilyRangeSubEnclosureFamilyRange")]
    public class EnclosureFamilyRangeSubEnclosureFamilyRange : GuidBasedObject, IEnclosureFamilyRangeSubEnclosureFamilyRange
    {
        [PrimaryKey, Column(@"IdEnclosureFamilyRangeSubEnclosureFamilyRange")]
        public int Id { get; set; }
        public int IdEnclosureFamilyRange { get; set; }
        /// <summary>
        /// Filled by the repository's InitializeAsync from IdEnclosureFamilyRange. It stays null
        /// until then, or if that lookup finds nothing.
        /// </summary>
        public IEnclosureFamilyRange EnclosureFamilyRange { get; set; }
        public int IdSubEnclosureFamilyRange { get; set; }
        public ISubEnclosureFamilyRange SubEnclosureFamilyRange { get; set; }
        public int Order { get; set; }
        public bool IsDefault { get; set; }
    }
}
