/*
 * Keeps every Behavior row in a list filled by InitializeAsync and answers lookups from it.
 * FindByIdAsync returns null for an unknown Id, and both lookups see an empty list until
 * InitializeAsync has run.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DataLayer.Storage.Catalog
{
    public class BehaviorRepository  : ISqliteRepository<IBehavior>, IBehaviorRepository
    {
        private List<Behavior> _behaviors = new List<Behavior>();

        public Task<IBehavior> FindByIdAsync(int id) => Task.FromResult<IBehavior>(_behaviors.FirstOrDefault(behavior => behavior.Id == id));

        public Task<IEnumerable<IBehavior>> GetAllAsync() => Task.FromResult<IEnumerable<IBehavior>>(_behaviors);

        
        public async Task InitializeAsync(SQLiteAsyncConnection connection) => _behaviors = await connection.Table<Behavior>().ToListAsync();
    }
}
