/*
 * Caches texture-group/texture link rows from SQLite and fills each row's Texture and TextureGroup
 * through the two injected repositories. Their FindById calls only see data after their own
 * InitializeAsync has run. All lookups then read the cached list, and before initialization that
 * list is empty.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DataLayer.Storage.Catalog
{
	public class TextureGroupTextureRepository : ISqliteRepository<ITextureGroupTexture>, ITextureGroupTextureRepository
	{
		readonly ITextureRepository _textureRepository;
		readonly ITextureGroupRepository _textureGroupRepository;

		IEnumerable<ITextureGroupTexture> _textureGroupTextures = new List<ITextureGroupTexture>();

		public TextureGroupTextureRepository(ITextureRepository textureRepository, ITextureGroupRepository textureGroupRepository)
		{
			_textureRepository = textureRepository;
			_textureGroupRepository = textureGroupRepository;
        }

		#region IInfrastructureRepository impl
		public Task<IEnumerable<ITextureGroupTexture>> GetAllAsync()
		{
			return Task.FromResult(_textureGroupTextures);
		}

		public Task<ITextureGroupTexture> FindByIdAsync(int id)
		{
			return Task.FromResult(_textureGroupTextures.FirstOrDefault(item => item.Id == id));
 		}

		public Task<IEnumerable<ITextureGroupTexture>> GetByTextureGroupTypeAsync(TextureGroupType textureGroupType)
		{
            // The filter is deferred and reads item.TextureGroup, so every cached row needs a
            // resolved group by the time the caller enumerates the result.
            return Task.FromResult(_textureGroupTextures.Where(item => item.TextureGroup.TextureGroupType == textureGroupType));
        }

		public async Task InitializeAsync(SQLiteAsyncConnection connection)
		{
			// Rows are ordered by Order at load, so GetAllAsync and the group-type filter return
			// them in that order.
			_textureGroupTextures = await connection.Table<TextureGroupTexture>().OrderBy(item => item.Order).ToListAsync();
			foreach (var item in _textureGroupTextures)
			{
				item.Texture = _textureRepository.FindById(item.IdTexture);
				item.TextureGroup = _textureGroupRepository.FindById(item.IdTextureGroup);
			}
		}
		#endregion
	}
}
