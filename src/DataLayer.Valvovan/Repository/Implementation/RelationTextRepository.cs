/*
 * Loads the whole RelationText table into memory when initialized and serves every lookup from
 * that list without going back to the database. Before InitializeAsync, or after Reset, the list
 * is empty, so lookups give null or an empty result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Valvovan.Catalog;
using SQLite;

namespace DataLayer.Valvovan.Repository.Implementation
{
    using DataLayer.Storage.Infrastructure;

    public class RelationTextRepository : ISqliteRepository<RelationText>, IRelationTextRepository, IResetRepository
    {
        private IEnumerable<RelationText> _relationTexts = new List<RelationText>();

        public Task<RelationText> FindByIdAsync(int id)
        {
            return Task.FromResult(_relationTexts.FirstOrDefault(relationText => relationText.Id == id));
        }

        public Task<IEnumerable<RelationText>> GetAllAsync()
        {
            return Task.FromResult(_relationTexts);
        }

        public List<RelationText> GetRelationTexts(string sapStatus)
        {
            // Matches SAPStatus exactly and with case, and builds a new list on each call.
            return _relationTexts.Where(relationText => relationText.SAPStatus == sapStatus).ToList();
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _relationTexts = await connection.Table<RelationText>().ToListAsync();
        }

        public void Reset()
        {
            _relationTexts = new List<RelationText>();
        }
    }
}
