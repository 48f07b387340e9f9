/*
 * Finds surge protection cases by id or lists those equivalent to a given case.
 */
using DataLayer.Portable.Infrastructure;
using System.Collections.Generic;

namespace DataLayer.Portable.Catalog
{
    public interface ISurgeProtectionRepository : IReadOnlyRepository<ISurgeProtection>
    {
        ISurgeProtection FindById(int id);
        IList<ISurgeProtection> FindEquivalentSurgeProtections(ISurgeProtection surgeProtection);
    }
}
