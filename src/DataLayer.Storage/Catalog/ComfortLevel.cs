/*
 * Maps a ComfortLevel row keyed by IdComfortLevel; ComfortLevelRepository filters these rows on
 * IsVisible and sorts them by Order.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("ComfortLevel")]
    public class ComfortLevel : GuidBasedObject, IComfortLevel
    {
        [PrimaryKey]
        [Column("IdComfortLevel")]
        public int Id { get; set; }
        public int Order { get; set; }
        public string Name { get; set; }
        public string Label { get; set; }
        public bool IsVisible { get; set; }
        public bool IsMinimum { get; set; }
    }
}
