/*
 * Maps a row of the Languages table, holding an integer value and a name beside its Id.
 */
using DataLayer.Portable;
using SQLite;

// ReSharper disable once CheckNamespace
namespace DataLayer.Valvovan.Catalog
{
    [Table("Languages")]
    public class Language : GuidBasedObject, IBaseDataObject
    {
        [PrimaryKey]
        [Column("Id")]
        public int Id { get; set; }
        public int Value { get; set; }
        public string Name { get; set; }
    }
}
