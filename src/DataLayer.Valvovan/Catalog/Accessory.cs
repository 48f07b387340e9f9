/*
 * Maps a row of the Accessories table, linking one product to a referenced product under a type
 * string and a market value.
 */
using System;
using DataLayer.Portable;
using SQLite;

namespace DataLayer.Valvovan.Catalog
{
    [Table("Accessories")]
    public class Accessory : GuidBasedObject, IBaseDataObject
    {
        [PrimaryKey]
        [Column("Id")]
        public int Id { get; set; }
        public int ProductId { get; set; }
        public int ReferencedProductId { get; set; }
        public string Type { get; set; }
        public int Market { get; set; }
    }
}
