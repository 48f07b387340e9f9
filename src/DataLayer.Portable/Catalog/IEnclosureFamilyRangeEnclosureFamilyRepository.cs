using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the enclosure family range enclosure family repository.
    /// </summary>
    public interface IEnclosureFamilyRangeEnclosureFamilyRepository : IReadOnlyRepository<IEnclosureFamilyRangeEnclosureFamily>
    {
        /// <summary>
        /// Returns a single range for the family, even though the link table could hold several
        /// rows.
        /// </summary>
        IEnclosureFamilyRange GetEnclosureFamilyRange(int idEnclosureFamily);
    }
}
