/*
 * Row type for the MainIncomingDeviceOption table, with Id stored as the primary key in column
 * IdMainIncomingDeviceOption. Order sets the load order, and IsDefault and IsVisible feed the
 * repository's default and visibility queries.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Storage.Infrastructure;
using Newtonsoft.Json;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("MainIncomingDeviceOption")]
    public class MainIncomingDeviceOption : GuidBasedObject, IMainIncomingDeviceOption
    {
        [PrimaryKey]
        [Column("IdMainIncomingDeviceOption")]
        public int Id { get; set; }
        public int Order { get; set; }
        public string Name { get; set; }
        public string Label { get; set; }
        public bool IsDefault { get; set; }
        public bool IsVisible { get; set; }
    }
}
