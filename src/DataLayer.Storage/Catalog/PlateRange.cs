/*
 * Maps a row of the PlateRange table, tying a plate function to a wiring accessories range by
 * their ids. The Ignore attribute keeps the PlateFunction and WiringAccessoriesRange objects out
 * of the SQLite column mapping, so only the ids are stored.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("PlateRange")]
    public class PlateRange : GuidBasedObject, IPlateRange
    {
        [Column("IdPlateRange")]
        public int Id { get; set; }
        public int IdPlateFunction { get; set; }
        [Ignore]
        public IPlateFunction PlateFunction { get; set; }
        public int IdWiringAccessoriesRange { get; set; }
        [Ignore]
        public IWiringAccessoriesRange WiringAccessoriesRange { get; set; }
        public BacklightType BacklightType { get; set; }
        public string ImageFileName { get; set; }
        public WiringAccessoriesState WiringAccessoriesState { get; set; }
    }
}
