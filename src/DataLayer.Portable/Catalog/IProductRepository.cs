/*
 * Read queries over the product catalog. They cover lookups by id, reference or id list, enclosure
 * and communication box listings for an enclosure family range, and caliber lists. They also cover
 * main incoming device selection, entry points into the product guide, and a set of
 * residual-current device selectors split by market and use. Accessories, complements and similar
 * door-capable products are returned for a given product, and members mix synchronous and
 * Task-returning forms.
 */
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DataLayer.Portable.Catalog
{
    public interface IProductRepository : IReadOnlyRepository<IProduct>
    {
        IProduct FindById(int id); 
        IProduct FindByReference(string reference);
        IEnumerable<IProduct> FindByIds(IEnumerable<int> ids);
        Task<IEnumerable<IProduct>> GetListToCaliberPickingAsync(IProduct currentProduct);
        Task<IProduct> GetMaxEnclosureAsync(IEnclosureFamilyRange enclosureFamilyRange);
        /// <summary>
        /// idSubEnclosureFamilyRange defaults to null when omitted; the parameterless overload
        /// further down takes no range at all.
        /// </summary>
        IEnumerable<IProduct> GetListOfEnclosures(IEnclosureFamilyRange enclosureFamilyRange, int? idSubEnclosureFamilyRange = null);
        /// <summary>
        /// Adds a decimal numberModule, the same type as IProduct.NumberModule, to the range and
        /// optional sub-range filter.
        /// </summary>
        IEnumerable<IProduct> GetOnlyFirstEnclosures(IEnclosureFamilyRange enclosureFamilyRange, decimal numberModule, int? idSubEnclosureFamilyRange = null);
        IEnumerable<IProduct> GetListOfEnclosures();
        IEnumerable<IProduct> GetListOfCommunicationBoxesOrdered(IEnclosureFamilyRange enclosureFamilyRange);
        IEnumerable<IProduct> GetListOfHouseholdTrunkings(IProduct product, int? communicationBoxWidth = null);
        Task<IEnumerable<decimal>> GetAllCalibersAsync();
        IEnumerable<decimal> GetMCBCalibers();
        /// <summary>
        /// isQuickConnect is a plain bool here, while IProduct.IsQuickConnect is nullable, so
        /// callers must collapse null to a value before calling.
        /// </summary>
        IEnumerable<decimal> GetProductFamilyCalibers(IList<string> productFamilies, bool isQuickConnect);
        IProduct GetEmptySpacingProduct();
        Task<IEnumerable<IProduct>> GetAllIncomingDevicesAsync();
        /// <summary>
        /// Selects by pole count and device type only; the synchronous overload after it also takes
        /// an int caliber, while IProduct.Caliber is decimal.
        /// </summary>
        Task<IProduct> GetMainIncomingDeviceAsync(int numberOfPolesForIncomingDevice, MainIncomingDeviceType mainIncomingDeviceType);
        IProduct GetMainIncomingDeviceWithCaliber(int numberOfPolesForDevice, MainIncomingDeviceType mainIncomingDeviceType, int caliber);        
        Task<IProduct> GetFirstProductInProductGuideAsync(ProductGuideNodeType productType, bool isQuickConnect);
        Task<IProduct> GetProductToOpenInProductGuideAsync(IProduct productToOpen, bool isQuickConnect);
        /// <summary>
        /// Each RCCB selector from here on takes isQuickConnect and returns one product as a Task;
        /// some add a decimal caliberSum, a fire-protection or Hi-type flag, or a power network
        /// type.
        /// </summary>
        Task<IProduct> GetRccbForElectricalVehicleStationOfLift(bool isQuickConnect, decimal caliberSum, bool isFireProtectionCheckNeeded);
        Task<IProduct> GetRccbForElectricalVehicleStationOrPhotovoltaicForGermanMarket(bool isQuickConnect);
        Task<IProduct> GetRccbForFlowCompactStorageForGermanMarket(bool isQuickConnect);
        Task<IProduct> GetFirstRccbByCaliberSum(bool isQuickConnect, decimal caliberSum, bool isHiTypeNeeded);
        Task<IProduct> GetFirstRccbByCaliberSumForGermanMarket(bool isQuickConnect, decimal caliberSum);
        Task<IProduct> GetFirstRccbForSwedishMarket(bool isQuickConnect);
        Task<IProduct> GetFirstRccbByCaliberSumForPolishMarket(bool isQuickConnect, decimal caliberSum, PowerNetworkType powerNetworkType);
        /// <summary>
        /// The caliber is nullable here, unlike the required caliberSum of the RCCB selectors.
        /// </summary>
        Task<IProduct> GetRcboForOutdoorAppliance(bool isQuickConnect, decimal? caliber);
        IEnumerable<IProduct> GetAccessoriesForProduct(IProduct product);
        IEnumerable<IProduct> GetComplementsForProduct(IProduct product);
        IEnumerable<IProduct> GetControlPanels();
        List<IProduct> GetDistributionBoardProducts();
        List<IProduct> GetCommunicationBoxProducts();
        /// <summary>
        /// Returns the default sort as a string rather than an enum value.
        /// </summary>
        string GetBusBarDefaultSort();
        IEnumerable<IProduct> GetSimilarDoorCapableProducts(int idProduct, DoorType doorType);
    }
}
