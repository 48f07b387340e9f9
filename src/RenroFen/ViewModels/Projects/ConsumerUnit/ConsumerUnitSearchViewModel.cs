/*
 * Adds text search to the consumer unit solution list. Every load snapshots the loaded
 * SolutionList. Search filters that snapshot by case-insensitive matching on name or description,
 * then replaces the displayed list with the result. The search text persists across loads, so a
 * new load reapplies it. Before a load, or after ClearData, Search only records the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Valvovan.Repository;
using DataLayer.Portable.Catalog;
using RenroFen.Extensions;
using RenroFen.Services;
using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Projects.ConsumerUnit
{
    public class ConsumerUnitSearchViewModel : ConsumerUnitSolutionsViewModel
    {
        private List<ConsumerUnitItemViewModel> _solutionsForSearch;
        private string _search;

        public ConsumerUnitSearchViewModel(IValvovanProductService valvovanProductService, IValvovanProductRepository valvovanProductRepository,
            IMarketRuleRepository marketRuleRepository, IMarketFeatureService marketFeatureService)
            : base(valvovanProductService, valvovanProductRepository, marketRuleRepository, marketFeatureService)
        {

        }

        public override void Initialize()
        {
            base.Initialize();

            HasSearch = true;
        }

        public override async Task LoadDataAsync(List<IConsumerUnitProduct> filteredSolutions, Action<int> updateSolutions)
        {
            await base.LoadDataAsync(filteredSolutions, updateSolutions);

            // ToList takes a separate copy, so later ReplaceWith calls on SolutionList leave the
            // full set intact for the next search.
            _solutionsForSearch = SolutionList.ToList();

            if (!string.IsNullOrEmpty(_search))
            {
                Search(_search);
            }
        }

        public override void ClearData()
        {
            base.ClearData();

            _solutionsForSearch = null;
        }

        public void Search(string searchText)
        {
            _search = searchText?.ToLowerInvariant();

            if (_solutionsForSearch == null)
            {
                return;
            }

            // A null search shows every solution. An empty string also matches all, because
            // Contains returns true for an empty substring.
            var result = _solutionsForSearch.Where(item =>
                _search == null ||
                item.Name.ToLowerInvariant().Contains(_search) ||
                item.Description.ToLowerInvariant().Contains(_search));

            SolutionList.ReplaceWith(result);
        }
    }
}
