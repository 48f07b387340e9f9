/*
 * Link row that places a location in a location group. It stores both ids, and Order sets the
 * location's position when a group's locations are listed.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using Newtonsoft.Json;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("LocationGroupLocation")]
    public class LocationGroupLocation : GuidBasedObject, ILocationGroupLocation
    {
        [PrimaryKey]
        [Column("IdLocationGroupLocation")]
        public int Id { get; set; }
        public int IdLocationGroup { get; set; }
        public int IdLocation { get; set; }
        public int Order { get; set; }
    }
}
