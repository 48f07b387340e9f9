using DataLayer.Valvovan.Catalog;
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Valvovan.Repository
{
    /// <summary>
    /// Brand mappings read from the catalogue.
    /// </summary>
    public interface IBrandMappingRepository : IReadOnlyRepository<BrandMapping>
    {
    }
}
