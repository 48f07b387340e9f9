/*
 * Looks up a single texture group by its integer id.
 */
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    public interface ITextureGroupRepository : IReadOnlyRepository<ITextureGroup>
    {
        ITextureGroup FindById(int id);
    }
}
