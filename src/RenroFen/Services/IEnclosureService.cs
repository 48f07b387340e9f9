/*
 * Declares the enclosure operations that work on a board node. It exposes the computing and
 * labeling services as properties, along with a default enclosure. It declares queries for rail
 * counts, modules per rail, reserve and minimum needs, and space checks on rails. Other members
 * grow or shrink the rail count and switch to a bigger enclosure. The switching and rail-adding
 * calls are asynchronous. Module widths are decimal and rail counts int throughout.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using RenroFen.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RenroFen.Services
{
    public interface IEnclosureService
    {
        IEnclosureComputingService EnclosureComputingService { get; }

        ILabelingEnclosureService LabelingEnclosureService { get; }

        IProduct DefaultEnclosure { get; }

        /// <summary>
        /// Tells callers whether a computing service applies to this board node, so they can choose
        /// between the computing and labeling paths.
        /// </summary>
        bool HasEnclosureComputingService(ProjectDistributionBoardNode distributionBoardNode);

        IProduct GetFirstEnclosureOf(ProjectDistributionBoardNode distributionBoardNode);

        IMultiColumnEnclosureProduct GetMultiColumnEnclosureProduct(ProjectDistributionBoardNode distributionBoardNode);

        string GetEnclosureFamilyRangeName(ProjectDistributionBoardNode distributionBoardNode);

        int GetMaximumRailCount(ProjectDistributionBoardNode distributionBoardNode);

        decimal GetMaximumModulePerRailCount(ProjectDistributionBoardNode distributionBoardNode);

        bool HasPrecutPaper(ProjectDistributionBoardNode distributionBoardNode);

        /// <summary>
        /// Obsolete, so callers get a warning that points to the board-node overload just below;
        /// the module-per-rail pair further down works the same way.
        /// </summary>
        [System.Obsolete("Starting v4.2.0 use the method with ProjectDistributionBoardNode parameter")]
        IEnumerable<IProduct> GetComputedEnclosures(ProjectModel projectModel);

        IEnumerable<IProduct> GetComputedEnclosures(ProjectDistributionBoardNode distributionBoardNode);

        int GetRailCount(ProjectDistributionBoardNode distributionBoardNode);

        [System.Obsolete("Starting v4.2.0 use the method with ProjectDistributionBoardNode parameter")]
        decimal GetModulePerRailCount(ProjectModel projectModel);

        decimal GetModulePerRailCount(ProjectDistributionBoardNode distributionBoardNode);

        decimal GetReserve(ProjectDistributionBoardNode distributionBoardNode);

        int GetMinimumNeededRails(ProjectDistributionBoardNode distributionBoardNode);

        decimal GetMinimumNeededModulesPerRail(ProjectDistributionBoardNode distributionBoardNode);

        /// <summary>
        /// Checks only the active rail; the next member takes the rail explicitly. Both take the
        /// product width as a decimal.
        /// </summary>
        bool CheckAvailableSpaceOnActiveRail(decimal productWidth);

        bool CheckAvailableSpaceOnRail(DistributionRailModel rail, decimal productWidth);

        void IncreaseEnclosureRailCount();

        /// <summary>
        /// Takes the initial rail count, while the increasing counterpart takes no argument.
        /// </summary>
        void DecreaseEnclosureRailCount(int initialRailCount);

        /// <summary>
        /// enclosureModel is null when omitted.
        /// </summary>
        Task SetLabelingEnclosureAsync(ProjectDistributionBoardNode distributionBoardNode, LabelingEnclosureModel enclosureModel = null);

        /// <summary>
        /// The bool flags decide whether a confirmation dialog is shown, and the result reports
        /// whether the larger enclosure was set.
        /// </summary>
        Task<bool> TrySetEnclosureWithBiggerModuleCountAsync(decimal productToAddWidth, bool isConfirmationDialogNeeded);

        Task<bool> TrySetEnclosureWithBiggerRailCountAsync(bool isConfirmationDialogNeeded, bool isReplacingProduct);

        bool IsNextRailEmpty();

        Task<bool> TrySelectNextRailAsync();

        /// <summary>
        /// index is -1 when omitted, and the new rail comes back from the task.
        /// </summary>
        Task<DistributionRailModel> AddNewRailAsync(int index = -1);
    }
}
