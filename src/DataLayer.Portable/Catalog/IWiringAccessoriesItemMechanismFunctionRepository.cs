/*
 * Queries item-to-mechanism-function links: those for an item within a wiring accessories range,
 * optionally narrowed by relation type, the autonomous links and the autonomous default for an
 * item, and an existence check.
 */
using DataLayer.Portable.Infrastructure;
using System.Collections.Generic;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Extends ISyncReadOnlyRepository instead of the IReadOnlyRepository used by the other
    /// repositories here, and each member it declares is synchronous.
    /// </summary>
    public interface IWiringAccessoriesItemMechanismFunctionRepository : ISyncReadOnlyRepository<IWiringAccessoriesItemMechanismFunction>
    {
        IEnumerable<IWiringAccessoriesItemMechanismFunction> GetWiringAccessoriesMechanismFunctionsForWiringAccessories(int idWiringAccessoriesItem, int idWiringAccessoriesRange);
        /// <summary>
        /// The autonomous queries take only the item id, with no range argument.
        /// </summary>
        IEnumerable<IWiringAccessoriesItemMechanismFunction> GetWiringAccessoriesAutonomousMechanisms(int idWiringAccessoriesItem);
        IWiringAccessoriesItemMechanismFunction GetWiringAccessoriesAutonomousDefaultMechanism(int idWiringAccessoriesItem);
        IEnumerable<IWiringAccessoriesItemMechanismFunction> GetWiringAccessoriesMechanismFunctionsForWiringAccessoriesAndRelationType(int idWiringAccessoriesItem, int idWiringAccessoriesRange, MechanismItemRelationType mechanismItemRelationType);
        bool HasAnyMechanismFunction(int idWiringAccessoriesItem);
    }
}
