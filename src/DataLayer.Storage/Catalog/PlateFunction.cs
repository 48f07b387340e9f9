/*
 * Maps a row of the PlateFunction table, with Id read from the IdPlateFunction column. Capacity,
 * center distance, orientation and layout are the fields PlateFunctionRepository filters on.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("PlateFunction")]
    public class PlateFunction : GuidBasedObject, IPlateFunction
    {
        [Column("IdPlateFunction")]
        public int Id { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string TitleCompleteMechanism { get; set; }
        public string Description { get; set; }
        public PlateOrientationType PlateOrientationType { get; set; }
        public PlateLayoutType PlateLayoutType { get; set; }
        /// <summary>
        /// Nullable; the repository filter treats null as a value of its own, matching only other
        /// nulls.
        /// </summary>
        public double? CenterDistance { get; set; }
        public int Capacity { get; set; }
        public WiringAccessoriesState WiringAccessoriesState { get; set; }
    }
}
