/*
 * Delayed validator that, when constructed, builds a minimum enclosure space reserve check from a
 * reserve rule of 20 and registers it as a whole-node rule, so every subclass inherits that check.
 * It also supplies the norm name rule, which subclasses can override.
 */
using RenroFen.Models;
using RenroFen.ViewModels.Validators.MechanicalRule;

namespace RenroFen.ViewModels.Validators
{
	public class ProjectBaseDelayedValidator : AbstractProjectBaseDelayedValidator, IProjectBaseDelayedValidator
	{
		private const string ConstantNormName = "";
		private const int ConstantMinimumReserveSpace = 20;

		public ProjectBaseDelayedValidator()
		{
			// MinimumReserveSpaceRule is virtual, so a subclass override supplies the value here
			// even though the subclass constructor has not run yet.
			MinimumEnclosureSpaceReserveValidator = new MinimumEnclosureSpaceReserveValidator(MinimumReserveSpaceRule);

			AddProjectRule(MinimumEnclosureSpaceReserveValidator);
		}

		public MinimumEnclosureSpaceReserveValidator MinimumEnclosureSpaceReserveValidator { get; private set; }

		public override RuleModel<string> NormNameRule => new RuleModel<string> { ExpectedValue = ConstantNormName };

		protected virtual RuleModel<int> MinimumReserveSpaceRule => new RuleModel<int> { ExpectedValue = ConstantMinimumReserveSpace };
	}
}
