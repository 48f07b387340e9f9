/*
 * Base for real-time project validators, giving subclasses an ultimate breaking capacity rule
 * whose expected value is 10.
 */
using RenroFen.Models;

namespace RenroFen.ViewModels.Validators
{
	public abstract class ProjectBaseRealTimeValidator : ProjectBaseValidator, IProjectBaseRealTimeValidator
	{
		private const int ConstantUltimateBreakingCapacity = 10;

		protected RuleModel<int> UltimateBreakingCapacityRule => new RuleModel<int> { ExpectedValue = ConstantUltimateBreakingCapacity };
	}
}
