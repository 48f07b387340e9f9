/*
 * Queries over the product guide by guide type: an asynchronous product search list, all nodes of
 * the type, a synchronous check for any node, and the parent node id for a product returned as a
 * nullable int.
 */
using DataLayer.Portable.Infrastructure;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DataLayer.Portable.Catalog
{
    public interface IProductGuideNodeRepository : IReadOnlyRepository<IProductGuideNode>
    {
        Task<List<IProduct>> GetSearchListAsync(ProductGuideNodeType productType);
        Task<IEnumerable<IProductGuideNode>> GetAllByProductTypeAsync(ProductGuideNodeType productType);
        bool DoesProductGuideContainAnyNode(ProductGuideNodeType productType);
        int? GetParentNodeForProduct(IProduct product);
    }
}
