/*
 * Exercises the electric-rule validators and the main switch caliber calculator on small,
 * hand-built trees of rail product nodes. Node builds one node holding a single product with a
 * given electrical behavior and appliance type, optionally under a parent. Each test wraps breaker
 * nodes in Circuits, together with the residual current device node they hang under. One test
 * installs a fresh MvvmCross container with an InfringedRuleService to see on which node's group a
 * broken rule is recorded.
 */
using System.Collections.Generic;
using System.Linq;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Storage.Catalog;
using DataLayer.Storage.Installation;
using MvvmCross;
using MvvmCross.IoC;
using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Services;
using RenroFen.Services.Implementation.Projects;
using RenroFen.ViewModels.Validators.ElectricRule;
using RenroFen.ViewModels.Validators.Helpers;
using Xunit;

namespace RenroFen.Tests.Core
{
    [Collection("Mvx")]
    public class CircuitValidatorTests
    {
        /// <summary>
        /// Every product built here has Id 1 and one module. The appliance defaults to Undefined
        /// and the parent to none, so a node built without a parent sits at the top of its tree.
        /// </summary>
        internal static TreeNode Node(ProductElectricalBehaviorType behavior, ApplianceType appliance = ApplianceType.Undefined, TreeNode parent = null) => new TreeNode
        {
            Parent = parent,
            RailProductGroup = new RailProductGroup
            {
                Appliance = new Appliance { ApplianceType = appliance },
                RailProducts = new List<IRailProduct> { new RailProduct { Product = new Product { Id = 1, ElectricalBehavior = behavior, NumberModule = 1 } } },
            },
        };

        [Fact]
        public void LightingAndSocketCircuitsMustSpreadOverTheMinimumOfResidualCurrentDevices()
        {
            var first = Node(ProductElectricalBehaviorType.RCCB);
            var second = Node(ProductElectricalBehaviorType.RCCB);
            // With an expected value of 2, three sockets all under first must fail and sockets
            // split over first and second pass. A socket under first beside a socket with no
            // device at all (null) is also expected to pass.
            var validator = new LightingAndSocketApplianceDistributionValidator(new RuleModel<int> { ExpectedValue = 2 });
            // A socket breaker placed under the given device, which also becomes the circuit's
            // device.
            Circuit Socket(TreeNode rccb) => new Circuit(Node(ProductElectricalBehaviorType.MCB, ApplianceType.Socket, rccb), rccb);

            Assert.False(validator.Validate(new List<Circuit> { Socket(first), Socket(first), Socket(first) }).IsValid);
            Assert.True(validator.Validate(new List<Circuit> { Socket(first), Socket(second), Socket(first) }).IsValid);
            Assert.True(validator.Validate(new List<Circuit> { Socket(first), new Circuit(Node(ProductElectricalBehaviorType.MCB, ApplianceType.Socket), null) }).IsValid);
        }

        [Fact]
        public void EachResidualCurrentDeviceAboveACircuitCountsItAgainstTheLimit()
        {
            Mvx.IoCProvider = new MvxIoCContainer();
            var infringedRules = new InfringedRuleService();
            Mvx.IoCProvider.RegisterSingleton<IInfringedRuleService>(infringedRules);
            var upper = Node(ProductElectricalBehaviorType.RCCB);
            var lower = Node(ProductElectricalBehaviorType.RCCB, parent: upper);
            // Two circuits sit under lower and one under upper. Because lower hangs under upper,
            // upper counts all three circuits and lower counts two.
            var circuits = new[] { lower, lower, upper }.Select(rccb => new Circuit(Node(ProductElectricalBehaviorType.MCB, parent: rccb), rccb)).ToList();

            // With a limit of 3, upper's three circuits are allowed, so nothing is recorded
            // against it.
            Assert.True(new MaximumCircuitsProtectedValidator(new RuleModel<int> { ExpectedValue = 3 }).Validate(circuits).IsValid);
            Assert.False(infringedRules.HasInfringedRules(upper.RailProductGroup));

            // With a limit of 2, upper's three circuits break the rule, and it is recorded on
            // upper's group only, since lower's two stay within the limit.
            Assert.False(new MaximumCircuitsProtectedValidator(new RuleModel<int> { ExpectedValue = 2 }).Validate(circuits).IsValid);
            Assert.True(infringedRules.HasInfringedRules(upper.RailProductGroup));
            Assert.False(infringedRules.HasInfringedRules(lower.RailProductGroup));
        }

        [Fact]
        public void ALiftOnItsOwnBreakerIsNotTakenOffTheResidualCurrentDeviceCount()
        {
            // One rail holding a residual current device and a lift on a breaker of its own. With
            // a minimum of one device, the board is expected to pass.
            var rail = new DistributionRail { RailProductsGroups = new List<IRailProductGroup> { Node(ProductElectricalBehaviorType.ResidualCurrentDevice).RailProductGroup, Node(ProductElectricalBehaviorType.MCB, ApplianceType.Lift).RailProductGroup } };
            var board = new ProjectDistributionBoardNode { DistributionBoard = new DistributionBoard { DistributionRails = new List<IDistributionRail> { rail } } };
            var validator = new MinimumRCCBQuantityValidator(new RuleModel<int> { ExpectedValue = 1 }, new[] { ProductElectricalBehaviorType.ResidualCurrentDevice }, new RuleModel<bool> { ExpectedValue = true }, () => "");

            Assert.True(validator.Validate(board).IsValid);
        }

        [Fact]
        public void TheMainSwitchLoadIsScaledByTheUseFactorForEveryCircuitOfTheBoard()
        {
            // Each call makes a fresh 10 A MCB under the given device; the cast is what lets the
            // test set Caliber on the product that GetProduct returns.
            TreeNode Breaker(TreeNode rccb)
            {
                var breaker = Node(ProductElectricalBehaviorType.MCB, parent: rccb);
                ((Product)breaker.RailProductGroup.GetProduct()).Caliber = 10;
                return breaker;
            }
            var first = Node(ProductElectricalBehaviorType.RCCB);
            var second = Node(ProductElectricalBehaviorType.RCCB);
            // Single phase with neutral, and a factor table that maps 3 to 0.5.
            var calculator = new MainSwitchCaliberSumCalculationPerPhase(PowerNetworkType.SinglePhaseAndNeutral, new Dictionary<int, decimal> { [3] = 0.5m }, 1m);

            // Three 10 A circuits spread over two devices. 3 × 10 = 30 A, scaled by 0.5, the
            // factor for 3, gives the 15 A expected on L1.
            calculator.UpdateCalculator(new[] { first, first, second }.Select(rccb => new Circuit(Breaker(rccb), rccb)).ToList());

            Assert.Equal(15m, calculator.GetCaliberSumPerPhases()[Phase.L1]);
        }
    }
}
