using System.Collections.Generic;
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Maps rooms to lighting areas. GetLightingAreasForLocation lists the areas for one location.
    /// GetDefaultLightingArea returns a single area, not a list.
    /// </summary>
    public interface ILocationLightingAreaRepository : IReadOnlyRepository<ILocationLightingArea>
    {
        /// <summary>
        /// Gets the lighting areas for idLocation.
        /// </summary>
        /// <param name="idLocation">The idLocation.</param>
        /// <returns>IEnumerable&lt;ILightingArea&gt;.</returns>
        IEnumerable<ILightingArea> GetLightingAreasForLocation(int idLocation);

        /// <summary>
        /// Gets the default lightingArea for idLocation.
        /// </summary>
        /// <param name="idLocation">The idLocation.</param>
        /// <returns>ILightingArea.</returns>
        ILightingArea GetDefaultLightingArea(int idLocation);
        /// <summary>
        /// Finds a link row by its own id, not by location id.
        /// </summary>
        ILocationLightingArea FindById(int id);
    }
}
