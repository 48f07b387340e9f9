using System.Collections.Generic;
using System.Threading.Tasks;
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the external program repository.
    /// </summary>
    /// <seealso cref="DataLayer.Portable.Infrastructure.IReadOnlyRepository{DataLayer.Portable.Catalog.IExternalProgram}" />
    public interface IExternalProgramRepository : IReadOnlyRepository<IExternalProgram>
    {
        /// <summary>
        /// Gets the filtered programs in asynchronous mode.
        /// </summary>
        /// <returns>IEnumerable&lt;IExternalProgram&gt;.</returns>
        Task<IEnumerable<IExternalProgram>> GetFilteredProgramsAsync(Installation.ApplicationPlatform applicationPlatform);
        /// <summary>
        /// Gets filtered social media groups.
        /// </summary>
        Task<IEnumerable<IExternalProgram>> GetFilteredSocialMediaGroupsAsync();
    }
}
