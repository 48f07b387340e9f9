/*
 * Declares album storage: adding, removing by id or by Guid, renaming, and looking up an album by
 * Guid, beside the read-only repository members.
 */
using System;
using System.Threading.Tasks;
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Valvovan.Device
{
    public interface IAlbumsRepository : IReadOnlyRepository<Album>, IRepository
    {
        Task AddAsync(Album album);

        Task RemoveAsync(int albumId);

        Task RemoveByGuidAsync(Guid albumGuid);

        Task RenameAsync(Album album);

        Task<Album> GetAlbumByGuidAsync(Guid albumGuid);
    }
}
