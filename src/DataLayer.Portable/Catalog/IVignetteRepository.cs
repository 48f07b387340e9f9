/*
 * Finds a vignette asynchronously, with one overload for a single rail product and one for a rail
 * product group.
 */
using DataLayer.Portable.Infrastructure;
using System.Threading.Tasks;

namespace DataLayer.Portable.Catalog
{
    public interface IVignetteRepository : IReadOnlyRepository<IVignette>
    {
        Task<IVignette> FindVignetteAsync(Installation.IRailProduct railProduct);
        Task<IVignette> FindVignetteAsync(Installation.IRailProductGroup railProductGroup);
    }
}
