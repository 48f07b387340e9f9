/*
 * Base for delayed project validators that supplies overridable rule values: a minimum RCCB count
 * of 2, and a car station and lift exclusion flag that is false by default.
 */
using RenroFen.Models;

namespace RenroFen.ViewModels.Validators
{
	public abstract class AbstractProjectBaseDelayedValidator : ProjectBaseValidator
	{
		private const int ConstantMinimumRCCBQuantity = 2;

		protected virtual RuleModel<int> MinimumRCCBQuantityRule { get => new RuleModel<int> { ExpectedValue = ConstantMinimumRCCBQuantity }; }

		protected virtual RuleModel<bool> AreElectricalCarStationAndLiftExcludedForRCCBQuantityRule => new RuleModel<bool> { ExpectedValue = false };
	}
}
