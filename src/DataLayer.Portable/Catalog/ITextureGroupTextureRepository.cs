/*
 * Lists texture-to-group links asynchronously for the groups of one texture group type.
 */
using DataLayer.Portable.Infrastructure;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DataLayer.Portable.Catalog
{
    public interface ITextureGroupTextureRepository : IReadOnlyRepository<ITextureGroupTexture>
    {
        Task<IEnumerable<ITextureGroupTexture>> GetByTextureGroupTypeAsync(TextureGroupType textureGroupType);
    }
}
