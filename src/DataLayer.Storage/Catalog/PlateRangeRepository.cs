/*
 * Keeps all plate range rows in memory after InitializeAsync loads them from SQLite, ordered by
 * Id. It links each row to its plate function and wiring accessories range through the injected
 * repositories, which must already hold their data. Other repositories call the synchronous
 * FindById, for example while linking plate range products.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    public class PlateRangeRepository : ISqliteRepository<IPlateRange>, IPlateRangeRepository
    {
        private readonly IPlateFunctionRepository _plateFunctionRepository;

        private readonly IWiringAccessoriesRangeRepository _wiringAccessoriesRangeRepository;
        /// <summary>
        /// Empty until InitializeAsync runs, so FindById returns null before then.
        /// </summary>
        private IEnumerable<IPlateRange> _plateRanges = new List<IPlateRange>();

        public PlateRangeRepository(IPlateFunctionRepository plateFunctionRepository, IWiringAccessoriesRangeRepository wiringAccessoriesRangeRepository)
        {
            _plateFunctionRepository = plateFunctionRepository;
            _wiringAccessoriesRangeRepository = wiringAccessoriesRangeRepository;
        }

        public Task<IEnumerable<IPlateRange>> GetAllAsync()
        {
            return Task.FromResult(_plateRanges);
        }

        /// <summary>
        /// Returns null when no row has this id.
        /// </summary>
        public IPlateRange FindById(int id)
        {
            return _plateRanges.FirstOrDefault(item => item.Id == id);
        }

        public Task<IPlateRange> FindByIdAsync(int id)
        {
            return Task.FromResult(FindById(id));
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _plateRanges = await connection.Table<PlateRange>().OrderBy(item => item.Id).ToListAsync();
            foreach (var plateRange in _plateRanges)
            {
                plateRange.PlateFunction = _plateFunctionRepository.FindById(plateRange.IdPlateFunction);
                // Either link stays null when the referenced id is not found.
                plateRange.WiringAccessoriesRange = _wiringAccessoriesRangeRepository.FindById(plateRange.IdWiringAccessoriesRange);
            }
        }

        public IEnumerable<IPlateFunction> GetPlateFunctionsForRange(int idWiringAccessoriesRange)
        {
            // Yields one entry per matching plate range. Duplicates are kept, and null entries
            // appear where a function was not found.
            return _plateRanges.Where(plateRange => plateRange.IdWiringAccessoriesRange == idWiringAccessoriesRange).Select(plateRange => plateRange.PlateFunction);
        }

        public IPlateRange GetPlateRangeByPlateFunctionAndRange(int idPlateFunction, int idWiringAccessoriesRange)
        {
            // Returns the first match in ascending Id order, or null.
            return _plateRanges.FirstOrDefault(plateRange => plateRange.IdWiringAccessoriesRange == idWiringAccessoriesRange && plateRange.IdPlateFunction == idPlateFunction);
        }
    }
}
