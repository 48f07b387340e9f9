/*
 * Caches all Texture rows ordered by Id on InitializeAsync and answers lookups from memory. The
 * synchronous FindById lets TextureGroupTextureRepository resolve textures during its own
 * initialization.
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
	public class TextureRepository : ISqliteRepository<ITexture>, ITextureRepository
	{
		IEnumerable<ITexture> _textures = new List<ITexture>();

		#region IInfrastructureRepository impl
		public Task<IEnumerable<ITexture>> GetAllAsync()
		{
			return Task.FromResult(_textures);
		}

		public ITexture FindById(int? id)
		{
			// A null id returns null without scanning the list.
			if(id == null)
			{
				return null;
			}
			return _textures.FirstOrDefault(item => item.Id == id);
		}

		public Task<ITexture> FindByIdAsync(int id)
		{
			return Task.FromResult(FindById(id));
		}

		public async Task InitializeAsync(SQLiteAsyncConnection connection)
		{
			_textures = await connection.Table<Texture>().OrderBy(item => item.Id).ToListAsync();
		}
		#endregion
	}
}
