/*
 * Links a location to a lighting area by id, with an order and a default flag.
 */
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the LocationLightingArea.
    /// </summary>
    public interface ILocationLightingArea : IBaseDataObject, IGuidBasedObject
    {
        int IdLocation { get; set; }
        int IdLightingArea { get; set; }
        int Order { get; set; }
        bool IsDefault { get; set; }
    }
}
