/*
 * Returns the next marketing tip per asynchronous call; Clear resets the provider.
 */
using DataLayer.Portable.Catalog;
using System.Threading.Tasks;

namespace RenroFen.Services
{
    public interface IMarketingTipService
    {
        Task<IMarketingTip> GetNextMarketingTipAsync();
        void Clear();
    }
}
