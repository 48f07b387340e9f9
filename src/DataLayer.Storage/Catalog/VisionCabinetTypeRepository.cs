/*
 * Caches all VisionCabinetType rows on InitializeAsync and serves lookups from memory.
 * FindByIdAsync and GetAllAsync wrap synchronous results in completed tasks.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DataLayer.Storage.Catalog
{
    public class VisionCabinetTypeRepository : ISqliteRepository<IVisionCabinetType>, IVisionCabinetTypeRepository
    {
		List<VisionCabinetType> _visionCabinetTypes = new List<VisionCabinetType>();

		#region IInfrastructureRepository impl
		/// <summary>
		/// Synchronous lookup returning the first type with the id, or null, which is also the
		/// result before InitializeAsync has loaded anything.
		/// </summary>
		public IVisionCabinetType FindById(int id)
		{
			return _visionCabinetTypes.Where(item => item.Id == id).FirstOrDefault() as IVisionCabinetType;
		}

		public Task<IVisionCabinetType> FindByIdAsync(int id)
		{
			return Task.FromResult(FindById(id));
		}

		public Task<IEnumerable<IVisionCabinetType>> GetAllAsync()
		{
			return Task.FromResult(_visionCabinetTypes.Select(item => item as IVisionCabinetType));
		}

		public async Task InitializeAsync(SQLiteAsyncConnection connection)
		{
			// Rows keep the query's order; the Order column is not applied here.
			_visionCabinetTypes = await connection.Table<VisionCabinetType>().ToListAsync();
		}
		#endregion
	}
}
