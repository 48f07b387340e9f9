/*
 * Maps a row that links a comfort level, a wiring accessories item and a location to a default
 * item quantity. Its repository fills WiringAccessoriesItem from IdWiringAccessoriesItem after
 * loading.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("ComfortLevelItemQuantityLocation")]
    public class ComfortLevelItemQuantityLocation : GuidBasedObject, IComfortLevelItemQuantityLocation
    {
        [PrimaryKey]
        [Column("IdComfortLevelItemQuantityLocation")]
        public int Id { get; set; }
        public int IdComfortLevel { get; set; }
        public int IdWiringAccessoriesItem { get; set; }
        public IWiringAccessoriesItem WiringAccessoriesItem { get; set; }
        public int IdLocation { get; set; }
        public int DefaultItemQuantity { get; set; }
    }
}
