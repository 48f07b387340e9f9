/*
 * Maps one EnclosureFamily row, whose key is read from the IdEnclosureFamily column.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("EnclosureFamily")]
    public class EnclosureFamily : GuidBasedObject, IEnclosureFamily
    {
        [PrimaryKey, Column(@"IdEnclosureFamily")]
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
