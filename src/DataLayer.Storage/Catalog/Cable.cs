/*
 * SQLite row for the Cable table, keyed by the IdCable column. It holds a wire count and separate
 * decimal cross-sections for the line, neutral and protective earth conductors.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("Cable")]
    public class Cable : GuidBasedObject, ICable
    {      
        [PrimaryKey, Column("IdCable")]
        public int Id { get; set; }
        public string Name { get; set; }
        public int NumberWire { get; set; }
        public decimal CrossSectionLine { get; set; }
        public decimal CrossSectionNeutral { get; set; }
        public decimal CrossSectionProtectiveEarth { get; set; }
    }
}
