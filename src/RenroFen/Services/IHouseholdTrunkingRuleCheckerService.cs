/*
 * Declares checking a list of layout products against rules for a given column count, returning an
 * InfringementResult.
 */
using DataLayer.Portable.Catalog;
using RenroFen.Models.HouseholdTrunking;
using System.Collections.Generic;

namespace RenroFen.Services
{
    public interface IHouseholdTrunkingRuleCheckerService
    {
        InfringementResult CheckRules(IList<IProduct> layoutItemProducts, int columnCount);
    }
}
