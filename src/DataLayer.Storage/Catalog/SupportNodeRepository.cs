using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    /// <summary>
    /// Keeps all support nodes in memory, sorted by Order, once InitializeAsync has run. Until
    /// then, lookups see an empty list.
    /// </summary>
    public class SupportNodeRepository : ISqliteRepository<ISupportNode>, ISupportNodeRepository
    {
        #region Fields

        private IEnumerable<ISupportNode> _supportNode = new List<ISupportNode>();

        #endregion

        #region Methods

        public async Task<IEnumerable<ISupportNode>> GetAllAsync()
        {
            return await Task.FromResult(_supportNode);
        }

        public async Task<ISupportNode> FindByIdAsync(int id)
        {
            // Returns null when no node has this id.
            return await Task.FromResult(_supportNode.FirstOrDefault(supportNode => supportNode.Id == id));
        }

        public async Task<IEnumerable<ISupportNode>> GetSupportNodesByTypeAsync(SupportNodeType supportNodeType)
        {
            // Returns root nodes (no parent) of the given type, in Order sequence.
            return await Task.FromResult(_supportNode.Where(supportNode => supportNode.SupportNodeType == supportNodeType && supportNode.IdParentSupportNode == null));
        }

        public async Task<IEnumerable<int>> GetSubSupportNodeIdsByParentIdAsync(int supportNodeParentId)
        {
            // Only children of type ContactNode are returned. Children of any other type under the same
            // parent are left out.
            return await Task.FromResult(_supportNode.Where(supportNode => supportNode.SupportNodeType == SupportNodeType.ContactNode && supportNode.IdParentSupportNode == supportNodeParentId).Select(supportNode => supportNode.Id));
        }

        /// <summary>
        /// Returns the list of <see cref="ISupportNode"/> with ids matching the provided ids.
        /// </summary>
        public async Task<IEnumerable<ISupportNode>> FindSupportNodeByIdsAsync(IEnumerable<int> supportNodesIds)
        {
            // Unknown ids are skipped. The result follows node Order, not the order of the ids
            // given.
            return await Task.FromResult(_supportNode.Where(supportNode => supportNodesIds.Contains(supportNode.Id)));
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            var supportNodes = await connection
                .Table<SupportNode>()
                .OrderBy(supportNode => supportNode.Order)
                .ToListAsync();

            // Replaces the whole list in one assignment.
            _supportNode = supportNodes;
        }
        #endregion
    }
}
