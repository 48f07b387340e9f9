/*
 * Declares the contract for the project that is open in the app. It exposes that project, its
 * board, rails, root and power-supply tree nodes, and the rail and product group the user has
 * selected. It also declares the operations that edit doors, locks, other products, rail product
 * groups, rails and the distribution tree. A project and a board node go in together through the
 * asynchronous SetCurrentProjectAsync, and CloseProject is its counterpart. The rail collections
 * are MvxObservableCollection instances, which raise collection-changed notifications; AllRails is
 * only a plain enumerable.
 */
using DataLayer.Valvovan.Catalog;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using MvvmCross.ViewModels;
using RenroFen.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RenroFen.Services
{
    public interface ICurrentProjectService
    {
        /// <summary>
        /// There is no setter in this contract, so callers cannot assign the open project through
        /// this property.
        /// </summary>
        ProjectModel CurrentProjectModel { get; }

        DistributionRailModel CurrentRail { get; set; }

        RailProductGroupModel CurrentRailProductGroup { get; set; }

        TreeNodeModel CurrentRootTreeNode { get; }

        TreeNodeModel PowerSupplyNode { get; }

        DistributionBoardModel CurrentBoard { get; }

        MvxObservableCollection<DistributionRailModel> CommunicationBoxRails { get; }

        bool IsCommunicationBoxUsed { get; set; }

        MvxObservableCollection<DistributionRailModel> CurrentRails { get; }

        /// <summary>
        /// AllRails is declared as IEnumerable, not as an observable collection, so callers can
        /// only read it and get no change notifications from it.
        /// </summary>
        IEnumerable<DistributionRailModel> AllRails { get; }

        MvxObservableCollection<DistributionRailModel> DistributionRails { get; }

        bool IsMeterBoardConfigurationCreated { get; }

        bool IsDistributionBoardProjectCreated { get; }

        void RemoveAllDoorsFromCurrentProject();

        void RemoveAllLocksFromCurrentProject();

        void RemoveLocksFromMaterialAccessories(MaterialModel material);

        /// <summary>
        /// When a caller omits quantity, the implementation receives -1, which no real positive
        /// count can be confused with.
        /// </summary>
        void AddProductToOtherList(int productId, int quantity = -1);

        /// <summary>
        /// Takes the ValvovanProduct itself, not an id as AddProductToOtherList does, and uses the
        /// same -1 default for an omitted quantity.
        /// </summary>
        void ModifyOtherProduct(ValvovanProduct product, int quantity = -1);

        MaterialModel GetMaterialModelForProduct(IProduct product);

        /// <summary>
        /// The isDistributionBoard flag has no default, so every caller must state which case
        /// applies.
        /// </summary>
        void RemoveRailProductGroup(RailProductGroupModel railProduct, bool isDistributionBoard);

        void RemoveProductFromRail(RailProductGroupModel railProductGroup, DistributionRailModel distributionRailModel, bool isDistributionBoard);

        Task SetCurrentProjectAsync(ProjectModel project, ProjectDistributionBoardNode distributionBoardNode);

        Task DoProjectAdjustmentsAsync(ProjectModel project, ProjectDistributionBoardNode distributionBoardNode, bool isNotificationNeeded);

        void SetPowerSupplyNode(TreeNodeModel powerSupply);

        /// <summary>
        /// The permutation parameter uses the fully qualified DataLayer.Storage type, not one of
        /// the Portable types imported above.
        /// </summary>
        void SetComputedEnclosures(
            ProjectModel projectModel,
            IEnumerable<IProduct> computedEnclosues,
            DataLayer.Storage.Installation.EnclosuresRowsPermutation enclosuresRowsPermutation);

        decimal GetLargestNumberOfProducts();

        /// <summary>
        /// This and the next two members cover three scopes: the current rail, one given rail, and
        /// every rail.
        /// </summary>
        void UpdateProductsPositionsOnCurrentRail();

        void UpdateProductsPositionsOnRail(DistributionRailModel distributionRailModel);

        void UpdateProductsPositionsOnAllRails();

        /// <summary>
        /// insertAtFirstIndex is true when omitted, so a caller who wants any other placement has
        /// to pass false.
        /// </summary>
        void InsertRailProductGroupOnRail(RailProductGroupModel railProductGroupModel, DistributionRailModel railModel, bool insertAtFirstIndex = true);

        void AddRailProductGroupToDistributionTree(RailProductGroupModel railProductGroupModel, DistributionRailModel rail);

        void CloseProject();

        Task DeleteRailAsync(DistributionRailModel distributionRailModel);

        Task ClearDistributionBoardAndComplementsAsync();

        Task ClearModularProductsFromMeterBoardAsync();

        void RemoveCommunicationBox();

        Task UpdateTreeAndSaveProjectAsync(RailProductGroupModel railProductGroupModel);

        void InitializeDistributionTreeService();

        void ResetListOfSwissProjectsWithElectricalTreeChanges();

        TreeNodeModel GetTreeNode(RailProductGroupModel railProductGroupModel);

        Task RemoveEmptyRailsIfReserveIsEnoughAsync();

        void UpdateRibbonColorsIfNeeded();

        /// <summary>
        /// forceReload is false when omitted.
        /// </summary>
        void ReloadVignetteSvg(bool forceReload = false);

        void SetInfringedRules();
    }
}
