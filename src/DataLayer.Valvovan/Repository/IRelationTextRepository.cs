/*
 * Declares read access to relation texts, filtered by a SAP status string.
 */
using System.Collections.Generic;
using DataLayer.Valvovan.Catalog;
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Valvovan.Repository
{
    public interface IRelationTextRepository : IReadOnlyRepository<RelationText>, IRepository
    {
        List<RelationText> GetRelationTexts(string sapStatus);
    }
}
