using System.Collections.Generic;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;

namespace RenroFen.Services
{
    /// <summary>
    /// Assigns and checks marking sorts and numbers on distribution board products.
    /// </summary>
    public interface IAutomaticMarkingService
    {
        /// <summary>
        /// Checks if product behavior type is compatible with DB marking behavior and 
        /// </summary>
        /// <returns>Marking number of product and sort is DB name</returns>
        void AutomaticMarkingText(ProjectDistributionBoardNode distributionBoardNode, IBehavior productBehavior, out string sort, out int number);

        /// <summary>
        /// Checks if product is from compatible family with current product group and 
        /// </summary>
        /// <returns>Marking number or -1 if not matched </returns>
        int AutomaticMarkingText(ProjectDistributionBoardNode distributionBoardNode, string sort);

        /// <summary>
        /// Checks if Marking number is valid. Occurs when user manually changes marking number.
        /// </summary>
        bool IsMarkingNumberValid(string markingNumber);

        /// <summary>
        /// Busbar electrical types may allow sorts that other types do not.
        /// </summary>
        bool IsMarkingSortValid(string markingSort, bool isBusBarElectricalType = false);

        /// <summary>
        /// Renumbers all markings on the board in place.
        /// </summary>
        void RenumberMarkings(ProjectDistributionBoardNode distributionBoardNode);

        /// <summary>
        /// Get the list of markings sorts which can be applied to the RailProductGroup.
        /// </summary>
        /// <returns> List of marking sorts</returns>
        Task<List<string>> GetListOfAvailableSortsAsync(IRailProductGroup railProductGroup);
    }
}
