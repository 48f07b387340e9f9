/*
 * Maps a row of the RelationTexts table: a text of a given type tied to a SAP status string, with
 * an active flag.
 */
using DataLayer.Portable;
using SQLite;

namespace DataLayer.Valvovan.Catalog
{
    [Table("RelationTexts")]
    public class RelationText : GuidBasedObject, IBaseDataObject
    {
        [PrimaryKey]
        [Column("Id")]
        public int Id { get; set; }
        public string SAPStatus { get; set; }
        public string Type { get; set; }
        public string Text { get; set; }
        public bool IsActive { get; set; }
    }
}
