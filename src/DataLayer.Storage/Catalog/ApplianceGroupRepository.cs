/*
 * Caches the appliance groups loaded by InitializeAsync and resolves a group's member appliances
 * through the join repository and appliance repository passed to the constructor. GetAppliances
 * reads those collaborators' in-memory data, so both must have been initialized before its result
 * is enumerated.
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
    public class ApplianceGroupRepository : ISqliteRepository<IApplianceGroup>, IApplianceGroupRepository
    {
        private readonly IApplianceRepository _applianceRepository;
        private readonly IApplianceGroupApplianceRepository _applianceGroupApplianceRepository;
        private List<ApplianceGroup> _applianceGroupList = new List<ApplianceGroup>();

        public ApplianceGroupRepository(IApplianceRepository applianceRepository, IApplianceGroupApplianceRepository applianceGroupApplianceRepository)
        {
            _applianceRepository = applianceRepository;
            _applianceGroupApplianceRepository = applianceGroupApplianceRepository;
        }

        public Task<IApplianceGroup> FindByIdAsync(int id) => Task.FromResult<IApplianceGroup>(_applianceGroupList.FirstOrDefault(group => group.Id == id));

        public Task<IEnumerable<IApplianceGroup>> GetAllAsync() => Task.FromResult<IEnumerable<IApplianceGroup>>(_applianceGroupList);

        public IEnumerable<IAppliance> GetAppliancesBasedOnApplianceMode(IEnumerable<IAppliance> appliances, ApplianceMode applianceMode) => appliances.Where(c => c.ApplianceMode == applianceMode);

        /// <summary>
        /// Keeps the join rows for the given group Id, sorts them by their Order and maps each one
        /// to an appliance through FindById. The query is lazy, so it runs against the
        /// collaborators' current lists each time it is enumerated. An appliance Id with no match
        /// yields a null element.
        /// </summary>
        public IEnumerable<IAppliance> GetAppliances(int idGroupAppliance) => _applianceGroupApplianceRepository.GetAll().Where(aga => aga.IdApplianceGroup == idGroupAppliance).OrderBy(ag => ag.Order).Select(a => _applianceRepository.FindById(a.IdAppliance));

        public async Task InitializeAsync(SQLiteAsyncConnection connection) => _applianceGroupList = await connection.Table<ApplianceGroup>().ToListAsync();
    }
}
