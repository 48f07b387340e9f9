/*
 * Loads every Language row into memory when InitializeAsync runs. GetMainLanguage returns the
 * first loaded row, or null for an empty table. After Reset the list is null, so GetMainLanguage
 * throws until InitializeAsync runs again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Storage.Infrastructure;

namespace DataLayer.Valvovan.Repository.Implementation
{
    public class LanguagesRepository : ISqliteRepository, ILanguagesRepository, IResetRepository
    {
        private IEnumerable<Catalog.Language> _languages;

        public Catalog.Language GetMainLanguage()
        {
            return _languages.FirstOrDefault();
        }


        public async Task InitializeAsync(SQLite.SQLiteAsyncConnection connection)
        {
            _languages = await connection.Table<Catalog.Language>().ToListAsync();
        }

        public void Reset()
        {
            _languages = null;
        }
    }
}
