/*
 * Two-step contact lookup: first get the contact ids under a support node, then fetch those
 * contacts by their ids, both asynchronously.
 */
using DataLayer.Portable.Infrastructure;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DataLayer.Portable.Catalog
{
    public interface ISupportContactRepository : IReadOnlyRepository<ISupportContact>
    {
        Task<IEnumerable<int>> GetContactsIdsBySupportNodeAsync(int supportNodeId);
        Task<IEnumerable<ISupportContact>> FindContactsByIdsAsync(IEnumerable<int> contactsIds);
    }
}
