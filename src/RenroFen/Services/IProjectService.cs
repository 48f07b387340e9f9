/*
 * Edits a loaded project model: it saves the project, places product groups and main devices on
 * rails, keeps the material list in step with products, recomputes rail positions and household
 * trunking coordinates, and adds distribution tree nodes for products.
 */
using System;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using RenroFen.Models;

namespace RenroFen.Services
{
    public interface IProjectService
    {
	    /// <summary>
	    /// This overload also receives a DistributionRailModel named for dirty positions; the
	    /// single-argument overload takes none.
	    /// </summary>
	    Task SaveProjectAsync(IProject project, DistributionRailModel dirtyPositionsDistributionRailModel);
        Task SaveProjectAsync(IProject project);
        void CreateDistributionTreeServiceForCurrentMarket();

	    /// <summary>
	    /// nodeType defaults to NodeType.ControlPanel, and the bool result reports whether the
	    /// group was added.
	    /// </summary>
	    bool AddRailProductGroupToProject(ProjectModel projectModel, RailProductGroupModel railProductGroupModel, DistributionRailModel distributionRailModel, bool isCommunicationBoxUsed, NodeType nodeType = NodeType.ControlPanel);
        Task SelectAndAddMainIncomingDeviceToFirstRailAsync(ProjectModel projectModel, IProduct mainIncomingDevice);

        Task AddSurgeProtectionDevicesToFirstRailAsync(ProjectModel projectModel, IProduct mainSurgeProtectionDevice, int quantity);
        Task AddVoltageIndicatorToFirstRailAsync(ProjectModel projectModel, IProduct voltageIndicator, IAppliance voltageIndicatorAppliance);

        /// <summary>
        /// Omitting quantity passes -1; the method returns the resulting MaterialModel.
        /// </summary>
        MaterialModel AddProductToMaterialList(ProjectModel projectModel, IProduct product, int quantity = -1);
        MaterialModel GetMaterialModelForRailProductGroup(ProjectModel projectModel, RailProductGroupModel railProductGroupModel);
        /// <summary>
        /// There are two ways to remove: the whole product, or a given quantity of it.
        /// </summary>
        void RemoveProductFromMaterialList(ProjectModel projectModel, IProduct product);
        void RemoveProductByQuantityFromMaterialList(ProjectModel projectModel, IProduct product, int quantity);
        void DoProjectAdjustments(ProjectModel projectModel);

        void UpdateProductsPositionsOnRail(DistributionRailModel distributionRailModel);
        void CalculatePositionOnRail(RailProductGroupModel newRailProduct, DistributionRailModel distributionRailModel);

        RailProductGroupModel FindRailProductGroupByGuid(ProjectModel projectModel, Guid guid);
        void GenerateHouseholdTrunkingCoordinates(ProjectDistributionBoardNode projectDistributionBoardNode);
        bool AddDistributionTreeNodeForProduct(ProjectModel projectModel, RailProductGroupModel railProductGroupModel, DistributionRailModel distributionRailModel);
    }
}
