/*
 * Swedish delayed validation on the VDE base. It names the norm "VDE", requires at least 1 RCCB
 * and 1 row, sets a reserve space of 25, and adds a main switch presence check. Unlike the Polish
 * variant, it adds no surge protection check and gives no severity to the reserve space rule.
 */
using FluentValidation;
using RenroFen.Models;
using RenroFen.ViewModels.Validators.ElectricRule;

namespace RenroFen.ViewModels.Validators
{
    public class ProjectSwedishStandardDelayedValidator : ProjectVdeStandardDelayedValidator
    {
        private const string ConstantNormName = "VDE";
        private const int ConstantMinimumRCCBQuantity = 1;
        private const int ConstantMinimumRowQuantity = 1;
        private const int ConstantMinimumReserveSpace = 25;

        public ProjectSwedishStandardDelayedValidator()
        {
            // The factory ignores its argument and builds a new validator from the current
            // NormNameRule on each validation.
            RuleFor(distributionBoardNode => distributionBoardNode)
                .SetValidator(node => new MainSwitchPresenceValidator(NormNameRule));
        }

        public override RuleModel<string> NormNameRule => new RuleModel<string>()
        {
            ExpectedValue = ConstantNormName
        };

        protected override RuleModel<int> MinimumRCCBQuantityRule => new RuleModel<int>()
        {
            ExpectedValue = ConstantMinimumRCCBQuantity
        };

        protected override RuleModel<int> MinimumRowQuantityRule => new RuleModel<int>()
        {
            ExpectedValue = ConstantMinimumRowQuantity
        };

        protected override RuleModel<int> MinimumReserveSpaceRule => new RuleModel<int>()
        {
            ExpectedValue = ConstantMinimumReserveSpace
        };
    }
}
