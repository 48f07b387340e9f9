using System.Collections.Generic;
using System.Threading.Tasks;
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the comfort level repository.
    /// </summary>
    public interface IComfortLevelRepository : IReadOnlyRepository<IComfortLevel>
    {
        /// <summary>
        /// Gets the visible comfort levels.
        /// </summary>
        /// <returns>Task&lt;List&lt;IComfortLevel&gt;&gt;.</returns>
        Task<List<IComfortLevel>> GetVisibleComfortLevelsAsync();
    }
}
