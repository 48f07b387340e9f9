/*
 * Delayed validator for the United Kingdom market. It adds a no-empty-space mechanical rule
 * through AddProjectRule, plus two electrical rules: a mandatory residual current device check on
 * the board's circuits and a lighting and socket distribution check on the whole board.
 */
#region Using Directives

using System.Linq.Expressions;
using DataLayer.Portable.Installation;
using FluentValidation;
using MvvmCross;
using RenroFen.Models;
using RenroFen.Services;
using RenroFen.ViewModels.Validators.ElectricRule;
using RenroFen.ViewModels.Validators.MechanicalRule;

#endregion

namespace RenroFen.ViewModels.Validators
{
    public class ProjectUnitedKingdomStandardDelayedValidator : ProjectBaseDelayedValidator
    {
        public const int ConstantMinimumReserveSpace = 20;

        public ProjectUnitedKingdomStandardDelayedValidator()
            : base()
        {
            #region Mechanical

            AddProjectRule(new NoEmptySpaceValidator());

            #endregion

            #region Electrical

            RuleFor(distributionBoardNode => GetElectricalCircuits(distributionBoardNode))
                .SetValidator(node => new MandatoryResidualCurrentDeviceValidator());

            RuleFor(distributionBoardNode => distributionBoardNode)
                .SetValidator(node => new LightingAndSocketApplianceDistributionUnitedKingdomValidator());

            #endregion
        }

        /// <summary>
        /// Each read builds a new rule with an expected reserve of 20 and Severity.Warning, so this
        /// check is graded as a warning.
        /// </summary>
        protected override RuleModel<int> MinimumReserveSpaceRule => new RuleModel<int>
        {
            Severity = Severity.Warning,
            ExpectedValue = ConstantMinimumReserveSpace
        };
    }
}
