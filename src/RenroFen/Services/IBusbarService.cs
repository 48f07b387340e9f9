/*
 * Contract for busbars on a distribution board node: whether they can be computed, computing them
 * as BusbarModel items, complementary products with quantities, allowed horizontal positions as
 * maps, and a nullable last vertical orientation for RCDs.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using System.Collections.Generic;
using System.Threading.Tasks;
using RenroFen.Models.DistributionBoard;

namespace RenroFen.Services
{
    public interface IBusbarService
    {
        IEnumerable<Dictionary<decimal, int>> AllAllowedHorizontalPositions();

        Task<bool> CanComputeBusbarAsync(ProjectDistributionBoardNode distributionBoardNode);

        Task<IEnumerable<BusbarModel>> ComputeBusbarsAsync(ProjectDistributionBoardNode distributionBoardNode);

        Task<bool?> GetLastVerticalBusbarOrientationForRCDAsync(ProjectDistributionBoardNode distributionBoardNode);

        Task<IEnumerable<(IProduct Product, int Quantity)>> ComputeComplements(ProjectDistributionBoardNode distributionBoardNode, IEnumerable<BusbarModel> busbars);
    }
}
