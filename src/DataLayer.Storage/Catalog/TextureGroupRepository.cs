/*
 * Loads all TextureGroup rows in ascending Order into memory on InitializeAsync, then serves
 * GetAllAsync and id lookups from that list. Before initialization the list is empty, so lookups
 * return null or an empty sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    public class TextureGroupRepository : ISqliteRepository<ITextureGroup>, ITextureGroupRepository
    {
        #region Fields

        /// <summary>
        /// Replaced in full by InitializeAsync. GetAllAsync hands out this same list, so callers
        /// see the groups in Order sequence.
        /// </summary>
        private IEnumerable<ITextureGroup> _textureGroups = new List<ITextureGroup>();

        #endregion


        #region Methods

        public async Task<IEnumerable<ITextureGroup>> GetAllAsync()
        {
            return await Task.FromResult(_textureGroups);
        }

        public ITextureGroup FindById(int id)
        {
            // Returns null for an unknown id or before initialization. If ids are duplicated, the
            // group that comes first in Order sequence wins.
            return _textureGroups.FirstOrDefault(item => item.Id == id);
        }

        public async Task<ITextureGroup> FindByIdAsync(int id)
        {
            return await Task.FromResult(FindById(id));
        }

        /// <summary>
        /// The field is assigned only after the ordered query completes, so readers keep the
        /// previous list until then.
        /// </summary>
        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            var textureGroups = await connection
                .Table<TextureGroup>()
                .OrderBy(item => item.Order)
                .ToListAsync();

            _textureGroups = textureGroups;
        }
        #endregion
    }
}
