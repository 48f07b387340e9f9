/*
 * Maps a row of the LegacyProductMapping table, pairing an Id with a product id.
 */
using SQLite;

// ReSharper disable once CheckNamespace
namespace DataLayer.Valvovan.Catalog
{
    [Table("LegacyProductMapping")]
    public class LegacyProductMapping
    {
        [PrimaryKey]
        [Column("Id")]
        public int Id { get; set; }
        public int ProductId { get; set; }
    }
}
