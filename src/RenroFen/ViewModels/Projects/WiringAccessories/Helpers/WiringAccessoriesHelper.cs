/*
 * Reports whether any product in a list is marked obsolete in the product catalog. When no list is
 * passed, it gets the current project's wiring accessories export list from the export service.
 * Each entry's reference is then looked up one at a time, and the first obsolete match returns
 * true.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using RenroFen.Services;

namespace RenroFen.ViewModels.Projects.WiringAccessories.Helpers
{
    public class WiringAccessoriesHelper
    {
        private readonly IProjectStateService _projectStateService;
        private readonly IProjectExportService _projectExportService;
        private readonly IProductRepository _productRepository;

        public WiringAccessoriesHelper(
            IProjectStateService projectStateService,
            IProjectExportService projectExportService,
            IProductRepository productRepository
            )
        {
            _projectStateService = projectStateService;
            _projectExportService = projectExportService;
            _productRepository = productRepository;
        }

        public async Task<bool> CheckIfAnyObsoleteProductInInventoryAsync(IEnumerable<ExportProduct> productWiringAccessories = null)
        {
            if (productWiringAccessories == null)
            {
                productWiringAccessories = await _projectExportService.GetWiringAccessoriesProductsAsync(_projectStateService.Project);
            }
            foreach (ExportProduct product in productWiringAccessories)
            {
                // One repository lookup per entry. A reference the repository cannot resolve gives
                // null, and the check below treats it as not obsolete.
                IProduct productResult = _productRepository.FindByReference(product.Reference);
                if (productResult?.WiringAccessoriesState == WiringAccessoriesState.Obsolete)
                {
                    return true;
                }
            }
            // Also the result for an empty list.
            return false;
        }
    }
}
