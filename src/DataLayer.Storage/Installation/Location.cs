/*
 * SQLite row for one location in the Location table, keyed by Id in the IdLocation column. Order
 * is a string, so sorting on it is text order, where "10" comes before "2".
 */
using SQLite;
using DataLayer.Portable;
using DataLayer.Portable.Catalog;

namespace DataLayer.Storage.Installation
{
    [Table("Location")]
    public class Location : GuidBasedObject, ILocation
    {
        [PrimaryKey]
        [Column("IdLocation")]
        public int Id { get; set; }

        public string Name { get; set; }

        public string Label { get; set; }

        public string Order { get; set; }

        public string VocalTerm { get; set; }

        public LocationType LocationType { get; set; }

        public string PhotoFileName { get; set; }
    }
}
