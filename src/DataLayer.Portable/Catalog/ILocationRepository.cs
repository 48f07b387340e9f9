using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog {
    /// <summary>
    /// Interface ILocationRepository
    /// </summary>
    /// <seealso cref="DataLayer.Portable.Infrastructure.IReadOnlyRepository{DataLayer.Portable.Catalog.ILocation}" />
    public interface  ILocationRepository : IReadOnlyRepository<ILocation>
    {
        /// <summary> Finds the location by its id.</summary>
        /// <param name="id">The id.</param>
        /// <returns>ILocation.</returns>
        ILocation FindById(int id);
        /// <summary>
        /// Returns one location, so a label is expected to identify a single location.
        /// </summary>
        ILocation FindByLabel(string label);
    }
}
