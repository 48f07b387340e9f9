/*
 * Declares storage for WebViewDeviceDocument rows with the same add, remove, mark-as-opened and
 * new-document count members as IDocumentsRepository.
 */
using System.Threading.Tasks;
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Valvovan.Device
{
    public interface IWebViewDocumentsRepository : IReadOnlyRepository<WebViewDeviceDocument>, IRepository
    {
        Task AddAsync(WebViewDeviceDocument document);

        Task RemoveAsync(int documentId);

        Task MarkAsOpenedAsync(int documentId);

        Task<int> CheckForNewDocumentsAsync();
    }
}
