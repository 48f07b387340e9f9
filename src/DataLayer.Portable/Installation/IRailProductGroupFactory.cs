using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Installation
{
    /// <summary>
    /// Represents the Factory which allows to create rail product groups.
    /// </summary>
    public interface IRailProductGroupFactory : IDataObjectFactory<IRailProductGroup>
    {
        /// <summary>
        /// Retrieves the empty spacing group.
        /// </summary>
        /// <returns>The requested rail product group.</returns>
        IRailProductGroup GetEmptySpacingRailProductGroup();

        /// <summary>
        /// Creates a new rail product group based on provided appliance.
        /// </summary>
        /// <param name="product">The assigned appliance, must NOT be NULL.</param>
        /// <returns>The created rail product group as an asynchronous operation.</returns>
        Task<IRailProductGroup> CreateNewAsync(IProduct product);
    }
}
