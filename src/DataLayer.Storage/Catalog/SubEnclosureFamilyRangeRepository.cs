/*
 * Declares the repository for SubEnclosureFamilyRange rows. It adds no members of its own, so all
 * its behavior is inherited from SyncReadOnlyRepository.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Storage.Infrastructure;
using Message;
using SQLite;

namespace DataLayer.Storage.Catalog
{
	public class SubEnclosureFamilyRangeRepository : SyncReadOnlyRepository<SubEnclosureFamilyRange, ISubEnclosureFamilyRange>, ISubEnclosureFamilyRangeRepository
	{
		#region Constructors

		#endregion
	}
}
