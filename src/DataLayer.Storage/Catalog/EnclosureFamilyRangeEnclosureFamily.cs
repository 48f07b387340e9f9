/*
 * Link row joining one enclosure family range to one enclosure family by their ids. One range can
 * appear in several rows, paired with different families.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("EnclosureFamilyRangeEnclosureFamily")]
    public class EnclosureFamilyRangeEnclosureFamily : GuidBasedObject, IEnclosureFamilyRangeEnclosureFamily
    {
        [PrimaryKey, Column(@"IdEnclosureFamilyRangeEnclosureFamily")]
        public int Id { get; set; }
        public int IdEnclosureFamilyRange { get; set; }
        public int IdEnclosureFamily { get; set; }
    }
}
