using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Read-only repository of lighting areas, with lookup by id.
    /// </summary>
    public interface ILightingAreaRepository : IReadOnlyRepository<ILightingArea>
    {
        /// <summary>
        /// Finds the lightingArea by its id.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>ILightingArea.</returns>
        ILightingArea FindById(int id);
    }
}
