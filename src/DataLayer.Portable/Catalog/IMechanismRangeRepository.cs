using System.Collections.Generic;
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the mechanism range repository.
    /// </summary>
    public interface IMechanismRangeRepository : IReadOnlyRepository<IMechanismRange>
    {
        /// <summary>
        /// Finds the mechanism range by its id.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>MechanismRange.</returns>
        IMechanismRange FindById(int id);

        /// <summary>
        /// Gets the mechanism functions by its WiringAccessoriesRange.
        /// </summary>
        /// <param name="idWiringAccessoriesRange">The idWiringAccessoriesRange.</param>
        /// <returns>IEnumerable&lt;IMechanismFunction&gt;.</returns>
        IEnumerable<IMechanismFunction> GetMechanismFunctionsForRange(int idWiringAccessoriesRange);

        /// <summary>
        /// Gets the mechanism range by its idMechanismFunction and idWiringAccessoriesRange.
        /// </summary>
        /// <param name="idMechanismFunction">The idMechanismFunction.</param>
        /// <param name="idWiringAccessoriesRange">The idWiringAccessoriesRange.</param>
        /// <returns>IMechanismRange.</returns>
        IMechanismRange GetMechanismRangeByMechanismFunctionAndRange(int idMechanismFunction, int idWiringAccessoriesRange);
    }
}
