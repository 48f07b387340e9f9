/*
 * Extends the generic read-only repository so that, after the base load, each link row gets its
 * parent and child mechanism function objects attached. The objects come from the injected
 * mechanism function repository. GetChildrenMechanismFunctions then filters the loaded links by
 * parent id and sorts them by Order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    public class MechanismFunctionMechanismRepository : SyncReadOnlyRepository<MechanismFunctionMechanism, IMechanismFunctionMechanism>, IMechanismFunctionMechanismRepository
    {

        private readonly IMechanismFunctionRepository _mechanismFunctionRepository;

        public MechanismFunctionMechanismRepository(IMechanismFunctionRepository mechanismFunctionRepository)
        {
            _mechanismFunctionRepository = mechanismFunctionRepository;
        }

        public override async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            // Must finish first, since the base load fills Values, which the loop below walks.
            await base.InitializeAsync(connection);

            // The objects are resolved only here, once, so the mechanism function repository needs
            // its data loaded before this runs for the lookups to find anything.
            foreach (var mechanismFunctionMechanism in this.Values)
            {
                mechanismFunctionMechanism.MechanismFunctionParent = _mechanismFunctionRepository.FindById(mechanismFunctionMechanism.IdMechanismFunctionParent);
                mechanismFunctionMechanism.MechanismFunctionChild = _mechanismFunctionRepository.FindById(mechanismFunctionMechanism.IdMechanismFunctionChild);
            }
        }

        public IEnumerable<IMechanismFunctionMechanism> GetChildrenMechanismFunctions(int idMechanismFunction)
        {
            // Deferred query. For example, children with Order 3 and Order 1 come back with the
            // Order 1 link first.
            return Values.Where(item => item.IdMechanismFunctionParent == idMechanismFunction).OrderBy(item => item.Order);
        }
    }
}
