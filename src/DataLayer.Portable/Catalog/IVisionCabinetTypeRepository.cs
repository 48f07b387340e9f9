/*
 * Looks up one vision cabinet type by its integer id.
 */
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    public interface IVisionCabinetTypeRepository : IReadOnlyRepository<IVisionCabinetType>
    {
        IVisionCabinetType FindById(int id);
    }
}
