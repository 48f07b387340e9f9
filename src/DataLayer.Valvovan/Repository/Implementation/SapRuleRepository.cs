/*
 * Holds every SapRule row in memory after InitializeAsync and answers lookups from that list.
 * Reset empties the list until the next initialization, so lookups then return null or nothing.
 */
namespace DataLayer.Valvovan.Repository.Implementation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using DataLayer.Valvovan.Catalog;
    using DataLayer.Portable.Infrastructure;
    using DataLayer.Storage.Infrastructure;

    using SQLite;

    public class SapRuleRepository : ISqliteRepository<SapRule>, ISapRuleRepository, IResetRepository
    {
        private IEnumerable<SapRule> _rules = new List<SapRule>();

        public Task<SapRule> FindByIdAsync(int id)
        {
            return Task.FromResult(_rules.FirstOrDefault(rule => rule.Id == id));
        }

        /// <summary>
        /// Returns the first rule whose Code equals the given string exactly, or null when there is
        /// none.
        /// </summary>
        public SapRule GetRuleForCode(string code)
        {
            return _rules.FirstOrDefault(rule => rule.Code == code);
        }

        public Task<IEnumerable<SapRule>> GetAllAsync()
        {
            return Task.FromResult(_rules);
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _rules = await connection.Table<SapRule>().ToListAsync();
        }

        public void Reset()
        {
            _rules = new List<SapRule>();
        }
    }
}
