/*
 * Result carrying the list of category view models that were selected.
 */
using System.Collections.Generic;
using RenroFen.ViewModels.Items;

namespace RenroFen.Results
{
	public class FilterProductsResult
	{
		public List<CategoryItemViewModel> SelectedCategories { get; set; }
	}
}
