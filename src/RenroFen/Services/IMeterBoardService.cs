/*
 * Configures a meter board from product trees and a board node, downloads a project by URL, and
 * checks a product tree response.
 */
using Com.Braroren.MeterBoardExchange.DataTransfer;
using DataLayer.Portable.Installation;
using RenroFen.Models.MeterBoard;
using RenroFen.Parameters;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RenroFen.Services
{
    public interface IMeterBoardService
    {
        Task<ConfigureMeterBoardResponse> ConfigureMeterBoardAsync(IEnumerable<ProductTree> productTrees, ProjectDistributionBoardNode distributionBoardNode);
        Task<ProjectDownloadResponse> DownloadProjectAsync(string url);
        /// <summary>
        /// Synchronous, unlike the other two, and it reports an error type value rather than a
        /// bool.
        /// </summary>
        MeterBoardOpenProjectErrorType CheckIfIsCompatible(ProductTreeResponse productTreeResponse);
    }
}
