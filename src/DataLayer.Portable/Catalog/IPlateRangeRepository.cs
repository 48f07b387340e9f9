/*
 * Finds plate ranges by id, lists the plate functions of a wiring accessories range, and resolves
 * the single plate range for a function within that range.
 */
using DataLayer.Portable.Infrastructure;
using System.Collections.Generic;

namespace DataLayer.Portable.Catalog
{
    public interface IPlateRangeRepository : IReadOnlyRepository<IPlateRange>
    {
        IPlateRange FindById(int id);
        IEnumerable<IPlateFunction> GetPlateFunctionsForRange(int idWiringAccessoriesRange);
        IPlateRange GetPlateRangeByPlateFunctionAndRange(int idPlateFunction, int idWiringAccessoriesRange);
    }
}
