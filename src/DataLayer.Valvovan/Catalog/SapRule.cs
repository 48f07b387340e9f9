/*
 * Maps a row of the SAPRules table, tying a code to a relation text string and a flag for showing
 * a specific hint.
 */
using DataLayer.Portable;
using SQLite;

namespace DataLayer.Valvovan.Catalog
{
    [Table("SAPRules")]
    public class SapRule : GuidBasedObject, IBaseDataObject
    {
        [PrimaryKey]
        [Column("Id")]
        public int Id { get; set; }
        public string Code { get; set; }
        public bool ShowSpecificHint { get; set; }
        public string RelationText { get; set; }
    }
}
