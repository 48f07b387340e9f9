/*
 * Three validators check a distribution board node against mechanical limits: the enclosure's
 * space reserve against a configured minimum, the rail count against a configured minimum, and the
 * module width of empty-product groups on the rails. Each registers a single rule on the whole
 * node in its constructor. The first two take their limit and severity from a RuleModel, while the
 * last is always an Error. The enclosure and market services come from the MvvmCross IoC container
 * at validation time, not at construction.
 */
using Message.Portable.Resources;
using DataLayer.Portable.Installation;
using FluentValidation;
using MvvmCross;
using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Services;
using System;
using System.Linq;

namespace RenroFen.ViewModels.Validators.MechanicalRule
{
    public class MinimumEnclosureSpaceReserveValidator : AbstractValidator<ProjectDistributionBoardNode>
    {
        private readonly int _minimumSpaceReserve;

        public MinimumEnclosureSpaceReserveValidator(RuleModel<int> minimumSpaceReserveRule)
        {
            // The limit is read once here, so this validator keeps the value it was built with.
            this._minimumSpaceReserve = minimumSpaceReserveRule.ExpectedValue;

            // The rule targets the node itself so the check and the message both receive the whole
            // board. The error code is the runtime class name.
            this.RuleFor(distributionBoardNode => distributionBoardNode).Must(this.CheckMinimumSpaceReserve).WithMessage(this.GetErrorMessage).WithErrorCode(
                this.GetType().Name).WithSeverity(minimumSpaceReserveRule.Severity);
        }

        public bool CheckMinimumSpaceReserve(ProjectDistributionBoardNode distributionBoardNode)
        {
            // Equality passes: a reserve of 2 against a minimum of 2 is valid.
            return MvvmCross.Mvx.IoCProvider.Resolve<IEnclosureService>().GetReserve(distributionBoardNode) >= this._minimumSpaceReserve;
        }

        private string GetErrorMessage(ProjectDistributionBoardNode distributionBoardNode)
        {
            var marketService = MvvmCross.Mvx.IoCProvider.Resolve<IMarketFeatureService>();
            // The reserve is fetched again for the message. Math.Round on a decimal rounds half to
            // even, so 2.5 shows as 2 and 3.5 as 4.
            decimal reserve = Mvx.IoCProvider.Resolve<Services.IEnclosureService>().GetReserve(distributionBoardNode);
            return String.Format(marketService.IsUnitedKingdomMarket ? AppResources.ComplianceReportScreenUnitedKingdomMinimumEnclosureReserveSpace : AppResources.ComplianceReportScreenMinimumEnclosureReserveSpace, this._minimumSpaceReserve,  Math.Round(reserve));
        }
    }



    public class MinimumSumRowsValidator : AbstractValidator<ProjectDistributionBoardNode>
    {
        private readonly System.Lazy<RenroFen.Services.IEnclosureService> _lazyEnclosureService;
        private readonly int _minimumRowQuantity;

        public MinimumSumRowsValidator(RuleModel<int> minimumRailQuantityRule, System.Func<string> errorMessageFunc)
        {
            // Building the service lookup is deferred; its Value is first read when
            // CheckMinimumRailQuantity runs.
            this._lazyEnclosureService = this.CreateALazyFor<RenroFen.Services.IEnclosureService>();

            this._minimumRowQuantity = minimumRailQuantityRule.ExpectedValue;
            // The caller's function builds the text each time the rule fails, and the node is not
            // passed to it. No error code is set here.
            this.RuleFor(distributionBoardNode => distributionBoardNode).Must(this.CheckMinimumRailQuantity).WithMessage(
                (node, distributionBoardModel) => errorMessageFunc.Invoke()).WithSeverity(minimumRailQuantityRule.Severity);
        }

        private bool CheckMinimumRailQuantity(ProjectDistributionBoardNode distributionBoardNode)
        {
            return this._lazyEnclosureService.Value.GetRailCount(distributionBoardNode) >= this._minimumRowQuantity;
        }
    }

    public class NoEmptySpaceValidator : AbstractValidator<ProjectDistributionBoardNode>
    {
        public NoEmptySpaceValidator()
        {
            this.RuleFor(distributionBoardNode => distributionBoardNode).Must(this.CheckNoEmptySpace).WithMessage(this.GetErrorMessage).WithErrorCode(
                this.GetType().Name).WithSeverity(Severity.Error);
        }

        public bool CheckNoEmptySpace(ProjectDistributionBoardNode distributionBoardNode)
        {
            // Adds up NumberModule over every empty-product group on every rail and passes only on
            // a total of zero. For example, one empty group of 2 modules gives 2, which fails.
            return distributionBoardNode.GetRails().Sum(rail => rail.RailProductsGroups.Where(rpg => rpg.IsEmptyProduct()).Sum(rpg => rpg.GetProduct().NumberModule)) == 0;
        }

        private string GetErrorMessage(ProjectDistributionBoardNode distributionBoardNode)
        {
            return string.Format(AppResources.ComplianceReportScreenUnitedKingdomNoEmptySpace);
        }

    }
}
