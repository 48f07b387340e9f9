/*
 * Loads every composition electrical node and link row into memory, then on each request builds
 * one product's node tree by attaching link end nodes to the Children of link begin nodes. Node
 * objects are shared between calls, so each call clears Children on every cached node before
 * rebuilding. Both lists stay null until InitializeAsync finishes, so a call made before then
 * throws.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    public class CompositionElectricalNodeRepository : ISqliteRepository, ICompositionElectricalNodeRepository
    {
        List<CompositionElectricalNode> _compositionElectricalNodes;
        List<CompositionElectricalNodeLink> _compositionElectricalNodeLinks;

        public IList<ICompositionElectricalNode> GetCompositionElectricalNodesForProduct(int productId)
        {
            for (var i = 0; i < _compositionElectricalNodes.Count; i++)
            {
                // Nodes are reused across calls; without this reset, a second call for the same
                // product would append duplicate children.
                _compositionElectricalNodes[i].Children = null;
            }

            var compositionElectricalNodes = new List<ICompositionElectricalNode>(_compositionElectricalNodes.FindAll(node => node.IdProduct == productId));

            // Keeps only links whose begin node belongs to this product.
            var compositionElectricalNodeLinks = _compositionElectricalNodeLinks
                .Join(compositionElectricalNodes, nl => nl.IdCompositionElectricalNodeBegin, node => node.Id, (nl, node) => nl).ToList();

            foreach (CompositionElectricalNode node in compositionElectricalNodes)
            {
                var links = compositionElectricalNodeLinks.FindAll(link => link.IdCompositionElectricalNodeBegin == node.Id);

                if (links.Count > 0)
                {
                    if (node.Children == null)
                        node.Children = new List<ICompositionElectricalNode>(links.Count);

                    var linkEnds = links.Select(link => link.IdCompositionElectricalNodeEnd);

                    // Only nodes of the same product become children, so a link whose end node
                    // lies outside the product is dropped. Children follow node list order, not
                    // link order: node 1 with links 1→3 and 1→2 gets [2, 3] when node 2 was loaded
                    // first.
                    foreach (var childNode in compositionElectricalNodes)
                    {
                        if (linkEnds.Contains(childNode.Id))
                        {
                            node.Children.Add(childNode);
                        }
                    }
                }
            }

            return compositionElectricalNodes;
        }

        /// <summary>
        /// Rebuilds the whole tree only to count the Outgoing nodes, and as a side effect resets
        /// Children on every cached node.
        /// </summary>
        public int GetOutgoingNodesCount(int productId) => GetCompositionElectricalNodesForProduct(productId).Count(node => node.CompositionElectricalNodeType == CompositionElectricalNodeType.Outgoing);

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _compositionElectricalNodes = await connection.Table<CompositionElectricalNode>().ToListAsync();
            _compositionElectricalNodeLinks = await connection.Table<CompositionElectricalNodeLink>().ToListAsync();
        }
    }
}
