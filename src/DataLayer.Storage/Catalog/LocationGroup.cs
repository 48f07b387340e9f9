/*
 * Row type for the LocationGroup table, with Id stored as the primary key in column
 * IdLocationGroup. Order and LocationGroupType sit alongside the Name and Label text.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Storage.Infrastructure;
using Newtonsoft.Json;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("LocationGroup")]
    public class LocationGroup : GuidBasedObject, ILocationGroup
    {
        [PrimaryKey]
        [Column("IdLocationGroup")]
        public int Id { get; set; }
        
        public string Name { get; set; }

        public LocationGroupType LocationGroupType { get; set; }
        public int Order { get; set; }
        public string Label { get; set; }
    }
}
