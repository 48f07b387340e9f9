/*
 * Loads every Accessory row into memory when InitializeAsync runs, then answers each lookup by
 * filtering that list with LINQ instead of querying the database. The typed getters all filter by
 * product id plus one fixed Type string. Before InitializeAsync, or after Reset, the list is
 * empty, so every lookup returns no results rather than failing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Valvovan.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Valvovan.Repository.Implementation
{
    public class AccessoryRepository : ISqliteRepository<Accessory>, IAccessoryRepository, IResetRepository
    {
        #region Attributes

        /// <summary>
        /// Type is compared with ==, so a match must be exact and case-sensitive. An accessory
        /// whose Type equals none of these four values is returned only by GetProductAccessories.
        /// </summary>
        private const string ConstantAccMandatoryAll = "AccMandatoryAll";
        private const string ConstantAccOptional = "AccOptional";
        private const string ConstantSimilar = "Similar";
        private const string ConstantReplacement = "Replacement";
        /// <summary>
        /// Starts as an empty list so that lookups made before initialization return empty results
        /// or null instead of throwing.
        /// </summary>
        private IEnumerable<Accessory> _accessories = new List<Accessory>();
        #endregion

        #region Methods

        #region Find

        public Task<Accessory> FindByIdAsync(int id)
        {
            // Returns null when no accessory has the id, which includes every call made before
            // initialization. Task.FromResult wraps an in-memory result, since no I/O happens
            // here.
            return Task.FromResult(_accessories.FirstOrDefault(accessory => accessory.Id == id));
        }

        public List<Accessory> GetProductAccessories(int productId)
        {
            return _accessories
                .Where(accessory => accessory.ProductId == productId)
                .ToList();
        }

        public List<Accessory> GetMandatoryProductAccessories(int productId)
        {
            return _accessories
                .Where(accessory => accessory.ProductId == productId
                                                   && accessory.Type == ConstantAccMandatoryAll)
                .ToList();
        }

        public List<Accessory> GetOptionalProductAccessories(int productId)
        {
            return _accessories
                .Where(accessory => accessory.ProductId == productId
                                                   && accessory.Type == ConstantAccOptional)
                .ToList();
        }

        public List<Accessory> GetSimilarProductAccessories(int productId)
        {
            return _accessories
                .Where(accessory => accessory.ProductId == productId
                                                   && accessory.Type == ConstantSimilar)
                .ToList();
        }
        
        public List<Accessory> GetReplacementProductAccessories(int productId)
        {
            return _accessories
                .Where(accessory => accessory.ProductId == productId
                                                   && accessory.Type == ConstantReplacement)
                .ToList();
        }

        public Task<IEnumerable<Accessory>> GetAllAsync()
        {
            // Returns the sequence held at call time. A later InitializeAsync or Reset assigns a
            // new list to the field and does not change a sequence already returned.
            return Task.FromResult(_accessories);
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
           // Replaces the whole cache with a fresh load of the table, so earlier contents are
           // dropped rather than merged.
           _accessories = await connection.Table<Accessory>().ToListAsync();
        }
        #endregion
        
        public void Reset()
        {
            _accessories = new List<Accessory>();
        }
        #endregion
    }
}
