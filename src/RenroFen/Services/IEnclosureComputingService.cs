/*
 * Declares enclosure computations for a distribution board. They return computed enclosures,
 * module and rail counts, and the best permutation, and they handle doors, locks and control
 * panels. The obsolete ProjectModel overload sits next to its replacement that takes a
 * ProjectDistributionBoardNode. Module counts are decimal, so fractional widths fit, while rail
 * counts are int.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using RenroFen.Models;
using System.Collections.Generic;

namespace RenroFen.Services
{
    public interface IEnclosureComputingService
    {
        /// <summary>
        /// Marked obsolete; the compiler warning steers callers to the overload that takes a
        /// ProjectDistributionBoardNode.
        /// </summary>
        [System.Obsolete("Starting v4.2.0 use the method with ProjectDistributionBoardNode parameter")]
        IEnumerable<IProduct> GetComputedEnclosures(ProjectModel projectModel);

        IEnumerable<IProduct> GetComputedEnclosures(ProjectDistributionBoardNode distributionBoardNode);

        IProduct GetFirstEnclosureOf(ProjectDistributionBoardNode distributionBoardNode);

        IProduct GetDefaultEnclosure();

        /// <summary>
        /// Returns a decimal, so a rail can hold a fractional number of modules.
        /// </summary>
        decimal GetModulePerRailCount(IProduct encloure);

        decimal GetCountOfModuleAvailableForDistributionBoard(IProduct encloure);

        int GetDistributionBoardMaximumRailCount(IProduct enclosure);

        int GetEnclosuresRailQuantity(ProjectDistributionBoardNode distributionBoardNode);

        IProduct GetEnclosureWithBiggerDistributionBoardMaximumRailCount(IProduct currentEnclosure);

        /// <summary>
        /// Returns nested int sequences. The enclosure is null when omitted, and
        /// FindBestPermutationProducts below has the same optional parameter.
        /// </summary>
        IEnumerable<IEnumerable<int>> ComputeEnclosures(IProduct enclosure = null);

        IEnumerable<IProduct> FindBestPermutationProducts(IProduct enclosure = null);

        DoorType GetDistributionEnclosureDoorType(ProjectModel projectModel);

        void ComputeNewDoorCapableItems(ProjectModel projectModel, DoorType enclosureDoorType);

        IEnumerable<IProduct> GetAllLocksForCurrentEnclosures();

        IEnumerable<IProduct> GetAllControlPanelsForCurrentEnclosure();

        IProduct GetDefaultControlPanel(ProjectModel projectModel);

        /// <summary>
        /// Takes the previous lock; ComputeNewControlPanel below follows the same pattern with the
        /// previous control panel.
        /// </summary>
        void ComputeNewLocks(IProduct previousLock);

        IProduct GetDefaultLock();

        void RemoveControlPanelFromProject();

        void AddLockToEnclosures(IProduct lockToAdd);

        void AddLockToControlPanel(IProduct lockToAdd);

        void AddControlPanelToProject(IProduct controlPanel);

        void ComputeNewControlPanel(ProjectModel projectModel, IProduct previousControlPanel);

        /// <summary>
        /// enclosure is null when omitted.
        /// </summary>
        void ComputeDefaultEnclosurePermutation(ProjectModel projectModel, IProduct enclosure = null);

        /// <summary>
        /// Looks up a product by its integer id together with a DoorType.
        /// </summary>
        IProduct GetSimilarDoorCapableProduct(int idProduct, DoorType doorType);
    }
}
