/*
 * Caches all group-location link rows when InitializeAsync runs, and answers every query from
 * memory. GetAll exposes the list for joins made elsewhere, such as
 * LocationGroupRepository.GetLocations. GetLocationGroupIdByLocationId maps a location back to its
 * group.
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
    public class LocationGroupLocationRepository : ISqliteRepository<ILocationGroupLocation>, ILocationGroupLocationRepository
    {
        public Task<ILocationGroupLocation> FindByIdAsync(int id)
        {
            var result = _locationGroupLocations.Where(locationGroupLocation => locationGroupLocation.Id == id).FirstOrDefault();
            return Task.FromResult(result as ILocationGroupLocation);
        }
        
        public IEnumerable<ILocationGroupLocation> GetAll()
        {
            // Hands out the cached list itself, not a copy.
            return _locationGroupLocations;
        }

        public Task<IEnumerable<ILocationGroupLocation>> GetAllAsync()
        {
            return Task.FromResult(_locationGroupLocations as IEnumerable<ILocationGroupLocation>);
        }
        
        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _locationGroupLocations = await connection.Table<LocationGroupLocation>().ToListAsync();
        }

        /// <summary>
        /// If a location is linked to several groups, the first link in load order wins.
        /// </summary>
        public int GetLocationGroupIdByLocationId(int locationId)
        {
            var locationGroupLocation = _locationGroupLocations.FirstOrDefault(lgl => lgl.IdLocation == locationId);

            if (locationGroupLocation != null)
            {
                return locationGroupLocation.IdLocationGroup;
            }

            // 0 means no link was found: for example, a location id with no row returns 0 rather
            // than null.
            return 0;
        }

        private List<LocationGroupLocation> _locationGroupLocations = new List<LocationGroupLocation>();
    }
}
