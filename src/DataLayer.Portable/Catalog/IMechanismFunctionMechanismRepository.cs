using System.Collections.Generic;
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the mechanism function mechanism repository.
    /// </summary>
    public interface IMechanismFunctionMechanismRepository : ISyncReadOnlyRepository<IMechanismFunctionMechanism>
    {
        /// <summary>
        /// Gets the children mechanism functions.
        /// </summary>
        /// <param name="idMechanismFunction">The identifier mechanism function.</param>
        /// <returns>IEnumerable&lt;IMechanismFunctionMechanism&gt;.</returns>
        IEnumerable<IMechanismFunctionMechanism> GetChildrenMechanismFunctions(int idMechanismFunction);
    }
}
