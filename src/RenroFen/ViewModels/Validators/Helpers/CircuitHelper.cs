/*
 * Counts residual current devices on a distribution board and walks its node tree to list
 * circuits. Each circuit pairs a thermal-magnetic breaker that feeds an appliance with the nearest
 * residual current breaker above it. The market setting, resolved from the MvvmCross container,
 * chooses the walk: in the United Kingdom case the main incoming device is passed in, so breakers
 * directly under its output can be credited to it, and otherwise no such device is passed. Both
 * walks share FindCircuitsAlgorithm, which carries the current protector down the recursion.
 */
using System.Collections.Generic;
using System.Linq;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using MvvmCross;
using RenroFen.Extensions;
using RenroFen.Services;

namespace RenroFen.ViewModels.Validators.Helpers
{
    public static class CircuitHelper
    {

        public static int GetNumberOfRCCBs(ProjectDistributionBoardNode distributionBoardNode)
        {
            // Rails with a null group list count as zero; each group adds one when its product
            // behaves as a current device.
            return distributionBoardNode.GetRails().Sum(rail => rail.RailProductsGroups?.Sum(CountResidualCurrentDevice) ?? 0);
        }

        public static List<Circuit> GetElectricalCircuits(ProjectDistributionBoardNode distributionBoardNode)
        {
            var marketFeatureService = Mvx.IoCProvider.Resolve<IMarketFeatureService>();
            var boardService = Mvx.IoCProvider.Resolve<IProjectBoardNodeService>();
            var electricalCircuits = new List<Circuit>();
            if (marketFeatureService.IsUnitedKingdomMarket)
            {
                // Only direct children of the root are searched, taking the first main incoming
                // device that has a product group.
                var mainIncomingDeviceNode = distributionBoardNode.RootTreeNode.Children?.FirstOrDefault(treeNode => treeNode.NodeType == NodeType.MainIncomingDevice && treeNode.RailProductGroup != null);
                if (mainIncomingDeviceNode == null && !boardService.GetConsumerUnitProduct(distributionBoardNode).ConsumerUnitType.IsMultiTariff)
                {
                    System.Diagnostics.Debugger.Break();
                }

                // The main device is passed on only when its product's behaviour is CurrentDevice;
                // otherwise null is passed, so no breaker is credited to it.
                var mainIncomingDeviceNodeAsResidualDeviceNode = mainIncomingDeviceNode?.RailProductGroup?.GetProduct()?.ElectricalBehavior == ProductElectricalBehaviorType.CurrentDevice ? mainIncomingDeviceNode : null;
                FindCircuitsInConsumerUnitTree(distributionBoardNode.RootTreeNode, electricalCircuits, mainIncomingDeviceNodeAsResidualDeviceNode);
            }
            else
            {
                FindCircuitsInCommonMarketTree(distributionBoardNode.RootTreeNode, electricalCircuits);
            }

            return electricalCircuits;
        }

        private static void FindCircuitsInConsumerUnitTree(ITreeNode checkingNode, List<Circuit> circuits, ITreeNode mainIncomingDeviceNode)
        {
            FindCircuitsAlgorithm(checkingNode, circuits, mainIncomingDeviceNode);
        }

        private static void FindCircuitsInCommonMarketTree(ITreeNode checkingNode, List<Circuit> circuits)
        {
            FindCircuitsAlgorithm(checkingNode, circuits, null);
        }

        private static void FindCircuitsAlgorithm(ITreeNode checkingNode, List<Circuit> circuits, ITreeNode mainIncomingDeviceNodeAsResidualCurrentCircuitBreaker, ITreeNode parentResidualCurrentBreaker = null)
        {
            // Modular port nodes and everything beneath them are skipped.
            if (checkingNode == null || checkingNode.NodeType == NodeType.ModularPort)
            {
                return;
            }
            if (checkingNode.NodeType == NodeType.Rail)
            {
                var circuitBreakers = checkingNode.Children;
                if (circuitBreakers?.Any() == true)
                {
                    foreach (var circuitBreaker in checkingNode.Children)
                    {
                        if (circuitBreaker.Children?.Any() == true)
                        {
                            // Rails are handled without recursion: under each rail child, siblings
                            // are scanned in order, and a residual current breaker protects only
                            // the breakers after it, e.g. [MCB, RCCB, MCB] gives the first MCB no
                            // protector and the second the RCCB. The protector inherited from
                            // above is not used in this branch.
                            ITreeNode newParentResidualCurrentBreaker = null;
                            foreach (var circuitBreakerChildNode in circuitBreaker.Children)
                            {
                                if (circuitBreakerChildNode.RailProductGroup != null && circuitBreakerChildNode.RailProductGroup.IsThermalMagneticCircuitBreaker() && circuitBreakerChildNode.RailProductGroup.Appliance != null)
                                {
                                    circuits.Add(new Circuit(circuitBreakerChildNode, newParentResidualCurrentBreaker));
                                }

                                if (circuitBreakerChildNode.RailProductGroup != null && circuitBreakerChildNode.RailProductGroup.IsResidualCurrentBreaker())
                                {
                                    newParentResidualCurrentBreaker = circuitBreakerChildNode;
                                }
                            }
                        }
                    }
                }

                return;
            }

            if (checkingNode.RailProductGroup != null && checkingNode.RailProductGroup.IsThermalMagneticCircuitBreaker() && checkingNode.RailProductGroup.Appliance != null)
            {
                // A breaker directly under the main incoming device output takes the main device
                // as its protector; since the parameter is reassigned, its descendants inherit it
                // too.
                if (checkingNode?.Parent?.NodeType == NodeType.MainIncomingDeviceOutput && mainIncomingDeviceNodeAsResidualCurrentCircuitBreaker != null)
                {
                    if (mainIncomingDeviceNodeAsResidualCurrentCircuitBreaker.RailProductGroup?.GetProduct()?.ElectricalBehavior == ProductElectricalBehaviorType.CurrentDevice)
                    {
                        parentResidualCurrentBreaker = mainIncomingDeviceNodeAsResidualCurrentCircuitBreaker;
                    }
                }

                circuits.Add(new Circuit(checkingNode, parentResidualCurrentBreaker));
            }

            var currentNodeChildren = checkingNode.Children;
            if (currentNodeChildren?.Any() == true)
            {
                // A residual current breaker becomes the protector for its own subtree only,
                // because the parameter is a local copy and siblings keep the value they received.
                if (checkingNode.RailProductGroup != null && checkingNode.RailProductGroup.IsResidualCurrentBreaker())
                {
                    parentResidualCurrentBreaker = checkingNode;
                }

                foreach (var currentNodeChild in checkingNode.Children)
                {
                    FindCircuitsAlgorithm(currentNodeChild, circuits, mainIncomingDeviceNodeAsResidualCurrentCircuitBreaker, parentResidualCurrentBreaker);
                }
            }
        }

        internal static int CountResidualCurrentDevice(IRailProductGroup productGroup)
        {
            return productGroup?.GetProduct()?.ElectricalBehavior == ProductElectricalBehaviorType.CurrentDevice
                ? 1
                : 0;
        }
    }
}
