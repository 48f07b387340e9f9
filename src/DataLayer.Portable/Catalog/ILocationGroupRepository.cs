/*
 * Gives read-only access to location groups and lists all groups.
 */
using System.Collections.Generic;
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the Location Group Repository.
    /// </summary>
    /// <seealso cref="DataLayer.Portable.Infrastructure.IReadOnlyRepository{DataLayer.Portable.Catalog.ILocationGroup}" />
    public interface ILocationGroupRepository : IReadOnlyRepository<ILocationGroup>
    {
        /// <summary>
        /// Takes a group id and yields the ILocation objects themselves, not the link records.
        /// </summary>
        IEnumerable<ILocation> GetLocations(int idGroupLocation);
        IEnumerable<ILocationGroup> GetAll();
    }
}
