using System.Collections.Generic;
using System.Threading.Tasks;
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the plate function repository.
    /// </summary>
    public interface IPlateFunctionRepository : IReadOnlyRepository<IPlateFunction>
    {
        /// <summary>
        /// Finds the plate function by its id.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>PlateFunction.</returns>
        IPlateFunction FindById(int id);

        /// <summary>
        /// Gets the plate functions by filters.
        /// </summary>
        /// <param name="capacity">The capacity.</param>
        /// <param name="centerDistance">The center distance.</param>
        /// <param name="plateOrientation">The plate orientation.</param>
        /// <param name="plateLayout">The plate layout.</param>
        /// <returns>IEnumerable&lt;IPlateFunction&gt;.</returns>
        Task<IEnumerable<IPlateFunction>> GetPlateFunctionsByFiltersAsync(int capacity, double? centerDistance, PlateOrientationType plateOrientation, PlateLayoutType plateLayout);

        /// <summary>
        /// Gets the plate functions by capacity.
        /// </summary>
        /// <param name="capacity">The capacity.</param>
        /// <returns>IEnumerable&lt;IPlateFunction&gt;.</returns>
        IEnumerable<IPlateFunction> GetPlateFunctionsByCapacity(int capacity);
    }
}
