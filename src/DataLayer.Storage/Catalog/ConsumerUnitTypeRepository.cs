/*
 * Loads every consumer unit type row into memory once and answers lookups from that list. Lookups
 * find nothing until InitializeAsync has run. Other repositories call FindById synchronously while
 * they initialize, so this repository has to be initialized before them.
 */
using DataLayer.Portable.Catalog;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Storage.Infrastructure;

namespace DataLayer.Storage.Catalog
{
    public class ConsumerUnitTypeRepository : IConsumerUnitTypeRepository, ISqliteRepository
    {
        private List<ConsumerUnitType> _consumerUnitTypes = new List<ConsumerUnitType>();

        public IConsumerUnitType FindById(int id)
        {
            // A linear scan that returns the first match, or null when the id is absent or nothing
            // has been loaded yet.
            return _consumerUnitTypes.Where(item => item.Id == id).FirstOrDefault();
        }

        public Task<IConsumerUnitType> FindByIdAsync(int id)
        {
            return Task.FromResult<IConsumerUnitType>(FindById(id));
        }

        public Task<IEnumerable<IConsumerUnitType>> GetAllAsync()
        {
            return Task.FromResult<IEnumerable<IConsumerUnitType>>(_consumerUnitTypes);
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            // No ordering is applied, so GetAllAsync returns rows in the order the table query
            // returns them, not by Order.
            _consumerUnitTypes = await connection.Table<ConsumerUnitType>().ToListAsync();
        }
    }
}
