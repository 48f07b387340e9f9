/*
 * Declares storage for device documents: adding, removing by id, marking one as opened and
 * returning a count of new documents.
 */
using System.Threading.Tasks;
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Valvovan.Device
{
    public interface IDocumentsRepository : IReadOnlyRepository<DeviceDocument>, IRepository
    {
        Task AddAsync(DeviceDocument document);

        Task RemoveAsync(int documentId);

        Task MarkAsOpenedAsync(int documentId);

        Task<int> CheckForNewDocumentsAsync();
    }
}
