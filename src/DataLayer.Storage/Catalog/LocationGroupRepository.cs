/*
 * Holds every location group loaded by InitializeAsync, and joins groups to their locations
 * through two injected repositories. GetLocations reads all link rows from the group-location
 * repository and keeps those of the requested group. It then sorts them by Order and resolves each
 * IdLocation through the location repository. Both dependencies need their own data loaded for the
 * join to find anything.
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
    public class LocationGroupRepository : ISqliteRepository<ILocationGroup>, ILocationGroupRepository
    {
        public LocationGroupRepository(ILocationRepository locationRepository, ILocationGroupLocationRepository locationGroupLocationRepository)
        {
            _locationRepository = locationRepository;
            _locationGroupLocationRepository = locationGroupLocationRepository;
        }

        public Task<ILocationGroup> FindByIdAsync(int id)
        {
            var result = _locationGroups.Where(locationGroup => locationGroup.Id == id).FirstOrDefault();
            return Task.FromResult(result as ILocationGroup);
        }
        
        public IEnumerable<ILocationGroup> GetAll()
        {
            return _locationGroups;
        }

        public Task<IEnumerable<ILocationGroup>> GetAllAsync()
        {
            return Task.FromResult(_locationGroups as IEnumerable<ILocationGroup>);
        }
        
        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _locationGroups = await connection.Table<LocationGroup>().ToListAsync();
        }

        /// <summary>
        /// Deferred: filtering, sorting and the location lookups run only when the caller
        /// enumerates. For example, links with Order 2 and Order 1 yield the Order 1 location
        /// first.
        /// </summary>
        public IEnumerable<ILocation> GetLocations(int idGroupLocation)
        {
            return _locationGroupLocationRepository.GetAll()
                .Where(lgl => lgl.IdLocationGroup == idGroupLocation).OrderBy(lg => lg.Order)
                .Select(l => _locationRepository.FindById(l.IdLocation));
        }
        
        private List<LocationGroup> _locationGroups = new List<LocationGroup>();
        
        /// <summary>
        /// Injected rather than owned, so this repository never loads location or link data itself.
        /// </summary>
        private readonly ILocationRepository _locationRepository;
        private readonly ILocationGroupLocationRepository _locationGroupLocationRepository;
    }
}
