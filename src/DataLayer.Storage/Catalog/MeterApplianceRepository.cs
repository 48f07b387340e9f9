/*
 * Loads meter appliance rows and then links each row to its appliance and its parent meter
 * appliance.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;
using System;
using System.Threading.Tasks;

namespace DataLayer.Storage.Catalog
{
    public class MeterApplianceRepository : SyncReadOnlyRepository<MeterAppliance, IMeterAppliance>, IMeterApplianceRepository
    {
        private readonly IApplianceRepository _applianceRepository;

        public MeterApplianceRepository(IApplianceRepository applianceRepository)
        {
            _applianceRepository = applianceRepository;
        }

        public override async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            await base.InitializeAsync(connection);

            // Parents are looked up in this same repository among the rows Values already holds,
            // so row order does not matter for that link. The appliance link depends on the
            // appliance repository having been initialized first.
            foreach (var item in Values)
            {
                if(item.IdAppliance != null)
                {
                    item.Appliance = _applianceRepository.FindById(item.IdAppliance.Value);
                }

                if(item.IdParent != null)
                {
                    item.Parent = FindById(item.IdParent);
                }
            }
        }
    }
}
