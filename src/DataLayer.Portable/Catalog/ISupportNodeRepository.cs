/*
 * Asynchronous queries for walking the support tree: nodes of a given type, the ids of a parent's
 * child nodes, and nodes fetched by a list of ids.
 */
using DataLayer.Portable.Infrastructure;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DataLayer.Portable.Catalog
{
    public interface ISupportNodeRepository : IReadOnlyRepository<ISupportNode>
    {
        Task<IEnumerable<ISupportNode>> GetSupportNodesByTypeAsync(SupportNodeType supportNodeType);
        Task<IEnumerable<int>> GetSubSupportNodeIdsByParentIdAsync(int supportNodeParentId);
        Task<IEnumerable<ISupportNode>> FindSupportNodeByIdsAsync(IEnumerable<int> supportNodesIds);
    }
}
