/*
 * Gives read-only access to location-group link records.
 */
using DataLayer.Portable.Infrastructure;
using System.Collections.Generic;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the Location Group - Location Repository.
    /// </summary>
    /// <seealso cref="DataLayer.Portable.Infrastructure.IReadOnlyRepository{DataLayer.Portable.Catalog.ILocationGroupLocation}" />
    public interface ILocationGroupLocationRepository : IReadOnlyRepository<ILocationGroupLocation>
    {
        IEnumerable<ILocationGroupLocation> GetAll();
        /// <summary>
        /// Returns a single int, so each location is looked up as belonging to one group.
        /// </summary>
        int GetLocationGroupIdByLocationId(int locationId);
    }
}
