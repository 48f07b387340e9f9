using System.Threading.Tasks;
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the cable repository.
    /// </summary>
    public interface ICableRepository : IReadOnlyRepository<ICable>
    {
        /// <summary>
        /// Gets the default cable.
        /// </summary>
        /// <param name="powerNetworkType">Type of the power network.</param>
        /// <returns>ICable.</returns>
        Task<ICable> GetDefaultCableAsync(PowerNetworkType powerNetworkType);
        /// <summary>
        /// Gets the cable.
        /// </summary>
        /// <param name="powerNetworkType">Type of the power network.</param>
        /// <param name="crossSectionLine">The cross section line.</param>
        /// <returns>ICable.</returns>
        Task<ICable> GetCableAsync(PowerNetworkType powerNetworkType, decimal crossSectionLine);
    }
}
