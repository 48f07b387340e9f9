/*
 * Declares labeling enclosure handling: listing ranges, a default model, setting the enclosure on
 * a board node, range and capacity queries, and finding larger enclosures.
 */
using DataLayer.Portable.Installation;
using RenroFen.Models.Labeling;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RenroFen.Services
{
    public interface ILabelingEnclosureService
    {
        IEnumerable<EnclosureRangeItemModel> GetEnclosureRanges();

        LabelingEnclosureModel GetDefaultEnclosureModel();

        Task SetEnclosureAsync(ProjectDistributionBoardNode distributionBoardNode, LabelingEnclosureModel enclosureModel);

        string GetEnclosureRangeName(LabelingEnclosureModel labelingEnclosureModel);

        int GetMaximumRailCount(LabelingEnclosureModel labelingEnclosureModel);

        int GetMaximumModuleCount(LabelingEnclosureModel labelingEnclosureModel);

        /// <summary>
        /// Reports as a bool whether an enclosure meeting the minimum rail count was set.
        /// </summary>
        Task<bool> SetEnclosureWithBiggerRailCountAsync(LabelingEnclosureModel labelingEnclosureModel, int minimumRailCount);

        /// <summary>
        /// Works like the rail variant, but with the product width measured in modules as a
        /// decimal.
        /// </summary>
        Task<bool> SetEnclosureWithBiggerModuleCountAsync(LabelingEnclosureModel labelingEnclosureModel, decimal productsWidthInModules);

        LabelingEnclosureModel GetEnclosureWithFamilyRangeWithBiggerRailCount(LabelingEnclosureModel labelingEnclosureModel);
    }
}
