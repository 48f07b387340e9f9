/*
 * Checks a distribution board node against a horizontal busbar rule. Boards that are not
 * three-phase pass. Three-phase boards pass only when the quick-connect busbar option is a fixed
 * rail type, and all others fail with an error. The failure message joins a resource text with the
 * contents of BrokenRuleRailsText, which CheckHorizontalBusBar clears at the start of each check,
 * so the message reflects the most recent check on this instance.
 */
using FluentValidation;
using Message.Portable.Resources;
using MvvmCross;
using RenroFen.Services;
using System.Text;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;

namespace RenroFen.ViewModels.Validators.ElectricRule
{
    public class BaseHorizontalBusBarValidator : AbstractValidator<ProjectDistributionBoardNode>
    {
        public BaseHorizontalBusBarValidator()
        {
            BrokenRuleRailsText = new StringBuilder();

            // The rule targets the whole node, so at most one failure is reported per node, and
            // GetErrorMessage is used only when CheckHorizontalBusBar returns false.
            RuleFor(distributionBoardNode => distributionBoardNode)
                .Must(CheckHorizontalBusBar)
                .WithMessage(GetErrorMessage)
                .WithSeverity(Severity.Error);

        }

        protected StringBuilder BrokenRuleRailsText { get; }

        protected virtual bool CheckHorizontalBusBar(ProjectDistributionBoardNode distributionBoardNode)
        {
            BrokenRuleRailsText.Clear();
            var optionService = Mvx.IoCProvider.Resolve<IOptionService>();
            var distributionBoardService = Mvx.IoCProvider.Resolve<IProjectBoardNodeService>();
            if (distributionBoardService.GetPowerNetworkType(distributionBoardNode) != PowerNetworkType.ThreePhase)
            {
                return true;
            }

            if (optionService.QuickConnectBusbarType == QuickConnectBusbarType.FixedRail || optionService.QuickConnectBusbarType == QuickConnectBusbarType.FixedRailWithBridgingConnections)
            {
                return true;
            }

            return false;
        }

        private string GetErrorMessage(ProjectDistributionBoardNode distributionBoardNode)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine(AppResources.CompianceReportScreenHorizontalBusbarError);
            stringBuilder.AppendLine(BrokenRuleRailsText.ToString());
            return stringBuilder.ToString();
        }
    }
}
