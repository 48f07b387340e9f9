/*
 * Builds export content as a StringBuilder, either for a whole project with switches for boards,
 * wiring accessories, other products, grouping and prices, or for one distribution board node,
 * then writes it out through SaveAndOpenFile. The Get... methods collect the product lists an
 * export draws on, split by board, by meter board kind and by wiring accessories.
 */
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;

namespace RenroFen.Services
{
    public interface IProjectExportService
    {
        /// <summary>
        /// isDetailedByRoomOrByBoard is a single bool that picks one of two groupings.
        /// </summary>
        Task<StringBuilder> BuildExportedFileContentAsync(IProject project, bool isWithDistributionBoards, bool isWithWiringAccessories, bool isWithOtherProducts, bool isDetailedByRoomOrByBoard, bool isWithPrice);

        Task<StringBuilder> BuildExportedFileContentAsync(ProjectDistributionBoardNode projectDistributionBoardNode);

        Task<IEnumerable<ExportProduct>> GetDistributionBoardProductsAsync(ProjectDistributionBoardNode distributionBoardNode);

        Task<IEnumerable<ExportProduct>> GetMeterBoardBrarorenReadyProductsAsync(ProjectDistributionBoardNode distributionBoardNode);

        Task<IEnumerable<ExportProduct>> GetMeterBoardZplanProductsAsync(ProjectDistributionBoardNode distributionBoardNode);

        Task<IEnumerable<ExportProduct>> GetMeterBoardFlowProductsAsync(ProjectDistributionBoardNode distributionBoardNode);

        Task<IEnumerable<ExportProduct>> GetWiringAccessoriesProductsAsync(IProject project);

        Task<IEnumerable<HagercadExportWiringAccessoriesMaterial>> GetBrarorenCadExportWiringAccessoriesProductsAsync(IProject project);

        void SaveAndOpenFile(StringBuilder exportedFileContent, string fileName);
    }
}
