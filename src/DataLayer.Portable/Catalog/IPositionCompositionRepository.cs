/*
 * Fetches the position entries of several compositions in one call, given their ids.
 */
using System.Collections.Generic;

namespace DataLayer.Portable.Catalog
{
    public interface IPositionCompositionRepository
    {
        IEnumerable<IPositionComposition> GetPositionCompositionsForCompositions(IEnumerable<int> compositionsIds);
    }
}
