/*
 * Row type for lighting areas, mapped by sqlite-net, with Id stored as the primary key in column
 * IdLightingArea.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Storage.Infrastructure;
using Newtonsoft.Json;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    public class LightingArea : GuidBasedObject, ILightingArea
    {
        [PrimaryKey]
        [Column("IdLightingArea")]
        public int Id { get; set; }

        public string Name { get; set; }
        public string Label { get; set; }
    }
}
