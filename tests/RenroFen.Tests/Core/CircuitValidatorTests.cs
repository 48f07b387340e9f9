using System.Collections.Generic;
using System.Linq;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Storage.Catalog;
using DataLayer.Storage.Installation;
using MvvmCross;
using MvvmCross.IoC;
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
            var validator = new LightingAndSocketApplianceDistributionValidator(new RuleModel<int> { ExpectedValue = 2 });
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
            var circuits = new[] { lower, lower, upper }.Select(rccb => new Circuit(Node(ProductElectricalBehaviorType.MCB, parent: rccb), rccb)).ToList();

            Assert.True(new MaximumCircuitsProtectedValidator(new RuleModel<int> { ExpectedValue = 3 }).Validate(circuits).IsValid);
            Assert.False(infringedRules.HasInfringedRules(upper.RailProductGroup));

            Assert.False(new MaximumCircuitsProtectedValidator(new RuleModel<int> { ExpectedValue = 2 }).Validate(circuits).IsValid);
            Assert.True(infringedRules.HasInfringedRules(upper.RailProductGroup));
            Assert.False(infringedRules.HasInfringedRules(lower.RailProductGroup));
        }
    }
}
