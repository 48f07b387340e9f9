/*
 * Extension helpers that read a distribution rail's product groups: testing whether every group is
 * empty, measuring how far the filled products reach in modules, summing all module widths and
 * formatting the rail's order label.
 */
using System.Linq;
using DataLayer.Portable.Installation;
using Message.Portable.Resources;

namespace RenroFen.Extensions
{
    public static class DistributionRailExtensions
    {
        public static bool IsEmpty(this IDistributionRail rail)
            => rail.RailProductsGroups.All(product => product.IsEmptyProduct());

        public static decimal GetProductsWidthInModules(this IDistributionRail rail)
        {
            // The width runs to the far end of the last non-empty group, that is its start
            // position plus its module count, so gaps before it are counted. For example, a last
            // filled group at position 6 with 2 modules gives 8, and a rail with no filled group
            // gives 0.
            var lastFilledProductGroup = rail.RailProductsGroups.LastOrDefault(product => !product.IsEmptyProduct());
            return lastFilledProductGroup is null
                ? decimal.Zero
                : lastFilledProductGroup.GetRailPositionInModule() + lastFilledProductGroup.GetProduct().NumberModule;
        }

        public static string GetOrderLabel(this IDistributionRail rail)
            => string.Format(AppResources.InterRailMovingRailOrder, rail.Order);

        /// <summary>
        /// Unlike GetProductsWidthInModules, this ignores positions and sums the module count of
        /// every group, with no filter for empty ones.
        /// </summary>
        public static decimal GetWidthInModule(this IDistributionRail rail)
            => rail.RailProductsGroups.Sum(product => product.GetProduct().NumberModule);
    }
}
