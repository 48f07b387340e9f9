/*
 * Gives read-only access to enclosure family ranges and adds two lookups: the default range and a
 * range by numeric id.
 */
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the EnclosuteFamilyRange repository.
    /// </summary>
    /// <seealso cref="DataLayer.Portable.Infrastructure.IReadOnlyRepository{DataLayer.Portable.Catalog.IEnclosureFamilyRange}" />
    public interface IEnclosureFamilyRangeRepository : IReadOnlyRepository<IEnclosureFamilyRange>
    {
        /// <summary>
        /// Takes no argument, and the interface sets no rule for which range counts as the default.
        /// </summary>
        IEnclosureFamilyRange GetDefaultEnclosureFamilyRange();
        IEnclosureFamilyRange FindById(int id);
    }
}
