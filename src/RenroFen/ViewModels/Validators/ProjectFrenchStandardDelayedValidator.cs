/*
 * NF C15-100 delayed validator. The base constructors register the enclosure reserve check first.
 * This class then adds three rules in order: a whole-node minimum RCCB count check, a residual
 * current device check over the node's circuits, and a lighting and socket distribution check with
 * an expected count of 2. Both circuit rules read the list cached by GetElectricalCircuits, so one
 * validation does one lookup.
 */
using System.Linq;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using Message.Portable.Resources;
using RenroFen.Models;
using RenroFen.ViewModels.Validators.ElectricRule;
using RenroFen.ViewModels.Validators.ElectricRule.ResidualCurrent;
using RenroFen.ViewModels.Validators.Helpers;

namespace RenroFen.ViewModels.Validators
{
	public class ProjectFrenchStandardDelayedValidator : ProjectBaseDelayedValidator, IProjectBaseDelayedValidator
	{
		private const string ConstantNormName = "NF C15-100";
		private const int ConstantNumberOfRCDsForLightingAndSocket = 2;

		private readonly ProductElectricalBehaviorType[] _productElectricalBehaviorTypes = new ProductElectricalBehaviorType[]
		{
			ProductElectricalBehaviorType.RCCB
		};

		public ProjectFrenchStandardDelayedValidator()
		{
			// The message is a lambda, so rule values are read only when a failure is reported;
			// with the values here it formats 2 and "NF C15-100" into the resource text.
			RuleFor(projectModel => projectModel).SetValidator(new MinimumRCCBQuantityValidator(MinimumRCCBQuantityRule, _productElectricalBehaviorTypes, AreElectricalCarStationAndLiftExcludedForRCCBQuantityRule, () => string.Format(AppResources.ComplianceReportScreenUnprotectedCircuit, MinimumRCCBQuantityRule.ExpectedValue, NormNameRule.ExpectedValue)));
			RuleFor(projectModel => GetElectricalCircuits(projectModel)).SetValidator(projectModel => new ResidualCurrentDeviceValidator());
			// Only circuits whose breaker appliance is lighting or a socket are passed on; a
			// circuit that is both appears once.
			RuleFor(projectModel => GetElectricalCircuits(projectModel).Where(circuit => circuit.CircuitBreaker.RailProductGroup.Appliance.IsLighting || circuit.CircuitBreaker.RailProductGroup.Appliance.IsSocket).ToList()).SetValidator(projectModel => new LightingAndSocketApplianceDistributionValidator(NumberOfRCDsForLightingAndSocketRule));
		}

		public RuleModel<int> NumberOfRCDsForLightingAndSocketRule => new RuleModel<int> { ExpectedValue = ConstantNumberOfRCDsForLightingAndSocket };

		public override RuleModel<string> NormNameRule => new RuleModel<string> { ExpectedValue = ConstantNormName };
	}
}
