/*
 * Loads all plate function rows into memory ordered by Id and answers lookups and filters against
 * that list, which is empty until InitializeAsync has run.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DataLayer.Storage.Catalog
{
    public class PlateFunctionRepository : ISqliteRepository<IPlateFunction>, IPlateFunctionRepository
    {
        private IEnumerable<IPlateFunction> _plateFunctions = new List<IPlateFunction>();

        public Task<IEnumerable<IPlateFunction>> GetAllAsync()
        {
            return Task.FromResult(_plateFunctions);
        }

        public IPlateFunction FindById(int id)
        {
            return _plateFunctions.FirstOrDefault(item => item.Id == id);
        }

        public Task<IPlateFunction> FindByIdAsync(int id)
        {
            // Reuses FindById, so both paths share the same scan.
            return Task.FromResult(FindById(id));
        }

        public async Task InitializeAsync(SQLite.SQLiteAsyncConnection connection)
        {
            _plateFunctions = await connection.Table<PlateFunction>().OrderBy(item => item.Id).ToListAsync();
        }

        public async Task<IEnumerable<IPlateFunction>> GetPlateFunctionsByFiltersAsync(int capacity, double? centerDistance, PlateOrientationType plateOrientation, PlateLayoutType plateLayout)
        {
            // ConfigureAwait(false) lets the rest of the method run without returning to the
            // caller's synchronization context.
            var plateFunctions = await GetAllAsync().ConfigureAwait(false);

            // Capacity and center distance must match exactly, and a null center distance matches
            // only null. Orientation must also match, but layout is compared only when the
            // requested orientation is not Horizontal. Asking for Horizontal with any layout keeps
            // every horizontal function of that capacity and distance.
            return plateFunctions
                .Where(pf =>
                     pf.Capacity == capacity)
                .Where(pf =>
                     pf.CenterDistance == centerDistance)
                .Where(pf =>
                     pf.PlateOrientationType == plateOrientation
                     && (plateOrientation == PlateOrientationType.Horizontal || pf.PlateLayoutType == plateLayout));
        }

        public IEnumerable<IPlateFunction> GetPlateFunctionsByCapacity(int capacity)
        {
            // Unlike the filter above, this ignores center distance, orientation and layout.
            return _plateFunctions.Where(plateFunction => plateFunction.Capacity == capacity);
        }
    }
}
