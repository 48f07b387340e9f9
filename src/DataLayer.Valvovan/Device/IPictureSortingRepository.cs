/*
 * Declares storage for picture sorting settings: add or update, fetch one setting, and remove.
 */
using System.Threading.Tasks;
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Valvovan.Device
{
    public interface IPictureSortingRepository : IReadOnlyRepository<PictureSorting>, IRepository
    {
        Task AddOrUpdateAsync(PictureSorting pictureSorting);

        Task<PictureSorting> GetPictureSortingAsync();

        Task RemoveAsync(PictureSorting pictureSorting);
    }
}
