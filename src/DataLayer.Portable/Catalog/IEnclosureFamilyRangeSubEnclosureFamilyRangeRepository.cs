using DataLayer.Portable.Infrastructure;
using System.Collections.Generic;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Synchronous repository of link rows between a range and its sub ranges. Order and IsDefault
    /// live on the link, so a sub range's default status can differ from one parent range to
    /// another.
    /// </summary>
    public interface IEnclosureFamilyRangeSubEnclosureFamilyRangeRepository :
        ISyncReadOnlyRepository<IEnclosureFamilyRangeSubEnclosureFamilyRange>
    {
        /// <summary>
        /// Gets the sub enclosure family ranges.
        /// </summary>
        /// <param name="idEnclosureFamilyRange">The identifier enclosure family range.</param>
        /// <returns>IEnumerable&lt;ISubEnclosureFamilyRange&gt;.</returns>
        IEnumerable<ISubEnclosureFamilyRange> GetSubEnclosureFamilyRanges(int idEnclosureFamilyRange);

        /// <summary>
        /// Gets the default sub enclosure family range by its id enclosure family range.
        /// </summary>
        /// <returns>ISubEnclosureFamilyRange.</returns>
        ISubEnclosureFamilyRange GetDefaultSubEnclosureFamilyRange(int idEnclosureFamilyRange);
    }
}
