/*
 * Declares read access to SAP rules plus a lookup of the rule for a code.
 */
using DataLayer.Valvovan.Catalog;
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Valvovan.Repository
{
    public interface ISapRuleRepository : IReadOnlyRepository<SapRule>, IRepository
    {
        SapRule GetRuleForCode(string code);
    }
}
