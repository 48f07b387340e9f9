/*
 * Selects a power source asynchronously, either as the default for a network type or by network
 * type, earthing system and nominal current together.
 */
using DataLayer.Portable.Infrastructure;
using System.Threading.Tasks;

namespace DataLayer.Portable.Catalog
{
    public interface IPowerSourceRepository : IReadOnlyRepository<IPowerSource>
    {
        Task<IPowerSource> GetDefaultPowerSourceAsync(PowerNetworkType powerNetworkType);
        Task<IPowerSource> GetPowerSourceAsync(PowerNetworkType powerNetworkType, EarthingSystems earthingSystems, decimal nominalCurrent);
    }
}
