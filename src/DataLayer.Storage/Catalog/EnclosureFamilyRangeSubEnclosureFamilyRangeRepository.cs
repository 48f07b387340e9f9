/*
 * Resolves and queries the links between enclosure family ranges and their sub ranges. The
 * inherited InitializeAsync loads the rows into Values first. The override then attaches the
 * parent range and sub range objects to each row, using the two injected repositories. Those
 * repositories must be initialized first, because their FindById results are stored on each row
 * once and are not refreshed. Both query methods read the attached SubEnclosureFamilyRange
 * objects, so a failed lookup at load shows up as a null entry in their results.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Storage.Infrastructure;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DataLayer.Storage.Catalog
{
    public class EnclosureFamilyRangeSubEnclosureFamilyRangeRepository : SyncReadOnlyRepository<EnclosureFamilyRangeSubEnclosureFamilyRange, IEnclosureFamilyRangeSubEnclosureFamilyRange>, IEnclosureFamilyRangeSubEnclosureFamilyRangeRepository
    {
        private readonly IEnclosureFamilyRangeRepository _enclosureFamilyRangeRepository;
        private readonly ISubEnclosureFamilyRangeRepository _subEnclosureFamilyRangeRepository;

        public EnclosureFamilyRangeSubEnclosureFamilyRangeRepository(IEnclosureFamilyRangeRepository enclosureFamilyRangeRepository, ISubEnclosureFamilyRangeRepository subEnclosureFamilyRangeRepository)
        {
            _enclosureFamilyRangeRepository = enclosureFamilyRangeRepository;
            _subEnclosureFamilyRangeRepository = subEnclosureFamilyRangeRepository;
        }

        public override async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            // The base load must finish first, because the loop below walks the Values it fills.
            await base.InitializeAsync(connection);

            foreach (var enclosureFamilyRangeSubEnclosureFamilyRange in this.Values)
            {
                enclosureFamilyRangeSubEnclosureFamilyRange.EnclosureFamilyRange = _enclosureFamilyRangeRepository.FindById(enclosureFamilyRangeSubEnclosureFamilyRange.IdEnclosureFamilyRange);
                enclosureFamilyRangeSubEnclosureFamilyRange.SubEnclosureFamilyRange = _subEnclosureFamilyRangeRepository.FindById(enclosureFamilyRangeSubEnclosureFamilyRange.IdSubEnclosureFamilyRange);
            }
        }

        public IEnumerable<ISubEnclosureFamilyRange> GetSubEnclosureFamilyRanges(int idEnclosureFamilyRange)
        {
            // Filters to the given parent and sorts by Order ascending, then projects to the sub
            // range objects. Example: rows for parent 5 with Order 2 (sub A) and Order 1 (sub B)
            // yield B, then A. OrderBy is stable, so rows with equal Order keep their Values
            // order. The query is lazy, so it runs when enumerated. An unknown parent id gives an
            // empty sequence.
            return this.Values
                .Where(enclosureFamilyRangeSubEnclosureFamilyRange => enclosureFamilyRangeSubEnclosureFamilyRange.IdEnclosureFamilyRange == idEnclosureFamilyRange)
                .OrderBy(enclosureFamilyRangeSubEnclosureFamilyRange => enclosureFamilyRangeSubEnclosureFamilyRange.Order)
                .Select(enclosureFamilyRangeSubEnclosureFamilyRange => enclosureFamilyRangeSubEnclosureFamilyRange.SubEnclosureFamilyRange);
        }

        public ISubEnclosureFamilyRange GetDefaultSubEnclosureFamilyRange(int idEnclosureFamilyRange)
        {
            // Takes the first row in Values order that belongs to the parent and has IsDefault
            // set, ignoring Order. If several rows are flagged, only the first is used. If none is
            // flagged, the null-conditional returns null rather than throwing.
            return this.Values
                    .FirstOrDefault(enclosureFamilyRangeSubEnclosureFamilyRange => (enclosureFamilyRangeSubEnclosureFamilyRange.IdEnclosureFamilyRange == idEnclosureFamilyRange && enclosureFamilyRangeSubEnclosureFamilyRange.IsDefault))?.SubEnclosureFamilyRange;
        }
    }
}
