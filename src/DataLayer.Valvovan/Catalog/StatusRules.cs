/*
 * Maps a row of the StatusRules table, holding five string columns: Normal, Old, Accessory,
 * HidePrice and SearchOnly.
 */
using SQLite;

namespace DataLayer.Valvovan.Catalog
{
    [Table("StatusRules")]
    public class StatusRules
    {
        [PrimaryKey]
        [Column("Id")]
        public int Id { get; set; }
        public string Normal { get; set; }
        public string Old { get; set; }
        public string Accessory { get; set; }
        public string HidePrice { get; set; }
        public string SearchOnly { get; set; }
    }
}
