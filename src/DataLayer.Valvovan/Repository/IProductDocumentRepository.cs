/*
 * Declares reads of product documents: all documents of a product id, or one document by its own
 * id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DataLayer.Valvovan.Catalog;
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Valvovan.Repository
{
    public interface IProductDocumentRepository : IReadOnlyRepository<ProductDocument>, IRepository
    {
        Task<IEnumerable<ProductDocument>> GetAllDocumentsAsync(int productId);

        Task<ProductDocument> GetDocumentByIdAsync(int documentId);
    }
}
