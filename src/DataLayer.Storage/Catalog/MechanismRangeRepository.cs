/*
 * Loads every mechanism range row into an in-memory list ordered by Id, then links each row to its
 * mechanism function and wiring accessories range through the two injected repositories. All
 * lookups scan that list. Before InitializeAsync runs the list is empty, so FindById returns null
 * and the other queries return nothing.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;

namespace DataLayer.Storage.Catalog
{
    public class MechanismRangeRepository : ISqliteRepository<IMechanismRange>, IMechanismRangeRepository
    {
        private readonly IMechanismFunctionRepository _mechanismFunctionRepository;
        private readonly IWiringAccessoriesRangeRepository _wiringAccessoriesRangeRepository;
        /// <summary>
        /// Starts as an empty list rather than null, so queries made before initialization return
        /// empty results instead of throwing.
        /// </summary>
        private IEnumerable<IMechanismRange> _mechanismRanges = new List<IMechanismRange>();

        public MechanismRangeRepository(IMechanismFunctionRepository mechanismFunctionRepository, IWiringAccessoriesRangeRepository wiringAccessoriesRangeRepository)
        {
            _mechanismFunctionRepository = mechanismFunctionRepository;
            _wiringAccessoriesRangeRepository = wiringAccessoriesRangeRepository;
        }

        public Task<IEnumerable<IMechanismRange>> GetAllAsync()
        {
            return Task.FromResult(_mechanismRanges);
        }

        public IMechanismRange FindById(int id)
        {
            // Linear scan; returns null when no range has the id.
            return _mechanismRanges.FirstOrDefault(item => item.Id == id);
        }

        public Task<IMechanismRange> FindByIdAsync(int id)
        {
            return Task.FromResult(_mechanismRanges.FirstOrDefault(item => item.Id == id));
        }

        public async Task InitializeAsync(SQLite.SQLiteAsyncConnection connection)
        {
            _mechanismRanges = await connection.Table<MechanismRange>().OrderBy(item => item.Id).ToListAsync();

            foreach (var mechanismRange in _mechanismRanges)
            {
                // The function and wiring accessories range repositories must already be loaded
                // for these links to be found.
                mechanismRange.MechanismFunction = _mechanismFunctionRepository.FindById(mechanismRange.IdMechanismFunction);
                mechanismRange.WiringAccessoriesRange = _wiringAccessoriesRangeRepository.FindById(mechanismRange.IdWiringAccessoriesRange);
            }
        }

        public IEnumerable<IMechanismFunction> GetMechanismFunctionsForRange(int idWiringAccessoriesRange)
        {
            // Yields one function per matching range, in Id order; where the function lookup found
            // nothing, that entry is null.
            return _mechanismRanges.Where(mechanismRange => mechanismRange.IdWiringAccessoriesRange == idWiringAccessoriesRange).Select(mechanismRange => mechanismRange.MechanismFunction);
        }

        public IMechanismRange GetMechanismRangeByMechanismFunctionAndRange(int idMechanismFunction, int idWiringAccessoriesRange)
        {
            // Returns the first range, which has the lowest Id, that carries both ids, or null if
            // none does.
            return _mechanismRanges.FirstOrDefault(mechanismRange => mechanismRange.IdWiringAccessoriesRange == idWiringAccessoriesRange && mechanismRange.IdMechanismFunction == idMechanismFunction);
        }
    }
}
