/*
 * Keeps the wiring-accessory ranges in memory after loading them once from a SQLite table sorted
 * by Order, and answers every lookup from that list without going back to the database.
 * InitializeAsync must run first: until then the list is empty, so lookups return null and the
 * visibility check returns false.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    public class WiringAccessoriesRangeRepository : ISqliteRepository<IWiringAccessoriesRange>,
        IWiringAccessoriesRangeRepository
    {
        private IEnumerable<IWiringAccessoriesRange> _wiringAccessoriesRanges =
            new List<IWiringAccessoriesRange>();

        public Task<IEnumerable<IWiringAccessoriesRange>> GetAllAsync()
        {
            return Task.FromResult(_wiringAccessoriesRanges);
        }

        public IWiringAccessoriesRange FindById(int id)
        {
            return _wiringAccessoriesRanges.FirstOrDefault(item => item.Id == id);
        }
        
        public Task<IWiringAccessoriesRange> FindByIdAsync(int id)
        {
            return Task.FromResult(FindById(id));
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            var list = await
                connection.Table<WiringAccessoriesRange>().OrderBy(item => item.Order).ToListAsync();
            // The whole list is replaced, so calling InitializeAsync again reloads it rather than
            // adding to it.
            _wiringAccessoriesRanges = list;
        }

        public IWiringAccessoriesRange GetDefaultWiringAccessoriesRange()
        {
            // Because the list is sorted by Order, the range with the lowest Order wins if several
            // are marked default; null if none is.
            return _wiringAccessoriesRanges.FirstOrDefault(wiringAccessoriesRange => wiringAccessoriesRange.IsDefault);
        }

        public IWiringAccessoriesRange GetAutonomousWiringAccessoriesRange()
        {
            // HasFlag also matches ranges whose product types combine Autonomous with other flags,
            // and the first such range in Order wins.
            return _wiringAccessoriesRanges.FirstOrDefault(wiringAccessoriesRange =>
                wiringAccessoriesRange.AvailableProductTypes.HasFlag(WiringAccessoriesProductType.Autonomous));
        }

        public bool IsFasteningTypeOptionVisible()
        {
            // True as soon as any one range needs plate-frame computing.
            return _wiringAccessoriesRanges.Any(wiringAccessoriesRange => wiringAccessoriesRange.IsPlateFrameComputingRequired);
        }
    }
}
