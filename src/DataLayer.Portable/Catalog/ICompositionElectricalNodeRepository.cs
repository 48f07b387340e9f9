using System.Collections.Generic;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the CompositionElectricalNode repository
    /// </summary>
    public interface ICompositionElectricalNodeRepository
    {
        /// <summary>
        /// Gets the composition electrical nodes for product.
        /// </summary>
        /// <param name="productId">The product id.</param>
        /// <returns>IList&lt;ICompositionElectricalNode&gt;.</returns>
        IList<ICompositionElectricalNode> GetCompositionElectricalNodesForProduct(int productId);
        /// <summary>
        /// Gives only the number of outgoing nodes for the product, as an int, not the nodes
        /// themselves.
        /// </summary>
        int GetOutgoingNodesCount(int productId);
    }
}
