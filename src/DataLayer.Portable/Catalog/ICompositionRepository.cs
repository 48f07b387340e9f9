using System.Collections;
using System.Collections.Generic;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the Composition repository
    /// </summary>
    public interface ICompositionRepository
    {
        /// <summary>
        /// Gets the compositions for product.
        /// </summary>
        /// <param name="productId">The product id.</param>
        /// <returns>IEnumerable&lt;IComposition&gt;.</returns>
        IEnumerable<IComposition> GetCompositionsForProduct(int productId);
    }
}
