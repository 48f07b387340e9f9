using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the enclosure family repository.
    /// </summary>
    public interface IEnclosureFamilyRepository : IReadOnlyRepository<IEnclosureFamily>
    {
        /// <summary>
        /// Finds the enclosure family by its id.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>IEnclosureFamily.</returns>
        IEnclosureFamily FindById(int id);
    }
}
