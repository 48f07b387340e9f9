/*
 * Finds a texture by id, accepting a nullable id unlike the other FindById methods here.
 */
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    public interface ITextureRepository : IReadOnlyRepository<ITexture>
    {
        ITexture FindById(int? id);
    }
}
