using DataLayer.Portable.Infrastructure;
using System.Collections.Generic;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the comfort level item quantity location
    /// </summary>
    public interface IComfortLevelItemQuantityLocationRepository : IReadOnlyRepository<IComfortLevelItemQuantityLocation>
    {
        /// <summary>
        /// Rows for one comfort level. Each row pairs an accessory item and a location with a
        /// default quantity.
        /// </summary>
        IEnumerable<IComfortLevelItemQuantityLocation> GetItemsForComfortLevel(int idComfortLevel);
    }
}
