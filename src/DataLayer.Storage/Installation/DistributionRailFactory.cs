/*
 * Creates a single rail with Id 1, Order 1 and no product groups. The async method wraps the same
 * object in an already completed task and does no asynchronous work.
 */
using System.Threading.Tasks;
using DataLayer.Portable.Installation;

namespace DataLayer.Storage.Installation
{
    public class DistributionRailFactory : IDistributionRailFactory
    {
        public Task<IDistributionRail> CreateNewAsync()
        {
            // Every call returns a rail with the same Id and Order, so rails from repeated calls
            // cannot be told apart by either value until they are changed.
            return Task.FromResult<IDistributionRail>(new DistributionRail
            {
                Id = 1,
                Order = 1,
                RailProductsGroups = null,
            });
        }

        public IDistributionRail CreateNew()
        {
            return new DistributionRail
            {
                Id = 1,
                Order = 1,
                RailProductsGroups = null,
            };
        }
    }
}
