/*
 * Contract mapping appliances to catalog products, optionally multi-outgoing or following the
 * project's MCB preference, computing products for appliance view models and checking rail space
 * for them asynchronously.
 */
using DataLayer.Portable.Catalog;
using System.Collections.Generic;
using System.Threading.Tasks;
using RenroFen.ViewModels.Items;

namespace RenroFen.Services
{
    public interface IApplianceComputingService
    {
        Task<bool> ComputeProductsAsync(IEnumerable<ApplianceComputingItemViewModel> appliances);

        IProduct GetProductFromAppliance(IAppliance appliance, bool isMultiOutgoingRequired = false, bool isMCBProductTypePreferenceSelectedForProject = false);

        Task<bool> CheckIsSpaceAvailableForAppliancesAsync(IEnumerable<ApplianceComputingItemViewModel> appliances);

        IProduct GetProductForApplianceType(ApplianceType applianceType);

        IProduct GetMultiOutgoingProductFromAppliance(IAppliance appliance);
    }
}
