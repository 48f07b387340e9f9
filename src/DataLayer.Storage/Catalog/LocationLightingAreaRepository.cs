/*
 * Caches the location-to-lighting-area link rows once InitializeAsync has run, and turns them into
 * lighting areas through the injected lighting area repository. GetLightingAreasForLocation
 * returns a location's areas sorted by Order, and GetDefaultLightingArea returns the area flagged
 * IsDefault. Both rely on the lighting area repository having loaded its own data.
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
    public class LocationLightingAreaRepository : ISqliteRepository<ILocationLightingArea>, ILocationLightingAreaRepository
    {
        private readonly ILightingAreaRepository _lightingAreaRepository;
        private List<LocationLightingArea> _locationLightingAreas = new List<LocationLightingArea>();

        public LocationLightingAreaRepository(ILightingAreaRepository lightingAreaRepository)
        {
            _lightingAreaRepository = lightingAreaRepository;
        }

        public ILocationLightingArea FindById(int id)
        {
            return _locationLightingAreas.FirstOrDefault(locationLightingArea => locationLightingArea.Id == id);
        }

        public Task<ILocationLightingArea> FindByIdAsync(int id)
        {
            return Task.FromResult(FindById(id));
        }

        public Task<IEnumerable<ILocationLightingArea>> GetAllAsync()
        {
            return Task.FromResult(_locationLightingAreas as IEnumerable<ILocationLightingArea>);
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _locationLightingAreas = await connection.Table<LocationLightingArea>().ToListAsync();
        }

        public IEnumerable<ILightingArea> GetLightingAreasForLocation(int idLocation)
        {
            // LINQ OrderBy is stable, so links with equal Order keep their load order.
            var locationLightingAreaForLocation = _locationLightingAreas
                .Where(locationLightingArea => locationLightingArea.IdLocation == idLocation)
                .OrderBy(locationLightingArea => locationLightingArea.Order);

            // Built eagerly into a new list, so the result is fixed at call time and does not
            // change if the cache is reloaded later.
            List<ILightingArea> lightingAreasForLocation = new List<ILightingArea>();
            foreach (var locationLightingArea in locationLightingAreaForLocation)
            {
                ILightingArea lightingArea = _lightingAreaRepository.FindById(locationLightingArea.IdLightingArea);
                // Links whose lighting area id is not found are skipped. The result can therefore
                // be shorter than the number of links, or empty.
                if (lightingArea != null)
                {
                    lightingAreasForLocation.Add(lightingArea);
                }
            }

            return lightingAreasForLocation;
        }

        public ILightingArea GetDefaultLightingArea(int idLocation)
        {
            // If several links for the location are flagged IsDefault, the first in load order is
            // used.
            var defaultLocationLightingArea = _locationLightingAreas
                .Where(locationLightingArea =>
                    locationLightingArea.IdLocation == idLocation && locationLightingArea.IsDefault).FirstOrDefault();
            if (defaultLocationLightingArea != null)
            {
                return _lightingAreaRepository.FindById(defaultLocationLightingArea.IdLightingArea);
            }
            // A location with no link flagged IsDefault has no default area.
            return null;
        }
    }
}
