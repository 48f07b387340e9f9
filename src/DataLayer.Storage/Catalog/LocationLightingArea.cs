/*
 * Link row that assigns a lighting area to a location. Order ranks the areas offered for that
 * location, and IsDefault marks the area LocationLightingAreaRepository returns as the default.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Storage.Infrastructure;
using Newtonsoft.Json;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    public class LocationLightingArea : GuidBasedObject, ILocationLightingArea
    {
        [PrimaryKey]
        [Column("IdLocationLightingArea")]
        public int Id { get; set; }

        public int IdLocation { get; set; }

        public int IdLightingArea { get; set; }

        public int Order { get; set; }

        public bool IsDefault { get; set; }
    }
}
