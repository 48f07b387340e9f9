/*
 * Adds products to the distribution tree in a Swiss-specific way only when the Swiss market is
 * active and a Swiss fuse or isolated quick-connect busbar is selected; such products go straight
 * to the internal add routine. In every other case the Netherlands behaviour applies. The market
 * and option services are read on each call, so a changed busbar option takes effect on the next
 * product added.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using MvvmCross.ViewModels;
using RenroFen.Models;

namespace RenroFen.Services.Implementation.DistributionTree
{
    public class SwissDistributionTreeService : NetherlandsDistributionTreeService
    {
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IOptionService _optionService;

        public SwissDistributionTreeService(ITreeNodeFactory treeNodeFactory, IMarketFeatureService marketFeatureService, IOptionService optionService) : base(treeNodeFactory)
        {
            _marketFeatureService = marketFeatureService;
            _optionService = optionService;
        }

        public override void AddProductToDistributionTree(
            IRailProductGroup railProductGroup,
            DistributionRailModel currentRail,
            TreeNodeModel powerSupplyNode,
            TreeNodeModel mainIncomingDeviceNode,
            MvxObservableCollection<DistributionRailModel> currentRails,
            RailProductGroupModel currentRailProductGroup
        )
        {
            if (_marketFeatureService.IsSwissMarket)
            {
                // NOTE - Only for the 2 busbar options - so we have to test that too
                if (_optionService.QuickConnectBusbarType == QuickConnectBusbarType.SwissFuseBusbar || _optionService.QuickConnectBusbarType == QuickConnectBusbarType.SwissIsolatedBusbar)
                {
                    // The last argument, the next rail product group, is null here, unlike the UK
                    // override, which looks up the following group on the rail.
                    AddProductToDistributionTreeInternal(railProductGroup, currentRail, powerSupplyNode, mainIncomingDeviceNode, currentRails, currentRailProductGroup, null);
                    return;
                }
            }

            base.AddProductToDistributionTree(railProductGroup, currentRail, powerSupplyNode, mainIncomingDeviceNode, currentRails, currentRailProductGroup);
        }
    }
}
