/*
 * Fails a board whose main incoming device group identifier is Guid.Empty, which the check treats
 * as no main switch having been set. The failure message combines the norm name from the rule
 * model with the reference that the project board node service's GetMainSwitch returns for that
 * board.
 */
using DataLayer.Portable.Installation;
using FluentValidation;
using Message.Portable.Resources;
using MvvmCross;
using RenroFen.Models;
using RenroFen.Services;
using System;

namespace RenroFen.ViewModels.Validators.ElectricRule
{
    /// <summary>
    /// Check presence within a distribution board
    /// of a main switch of type residual current device or main switch
    /// </summary>
    public class MainSwitchPresenceValidator : AbstractValidator<ProjectDistributionBoardNode>
    {
        private readonly string _normName;
        public MainSwitchPresenceValidator(RuleModel<string> normNameRule)
        {
            _normName = normNameRule.ExpectedValue;
            RuleFor(distributionBoardNode => distributionBoardNode)
                .Must(CheckMainSwitchPresence)
                .WithMessage(GetErrorMessage)
                .WithSeverity(normNameRule.Severity);

        }

        private string GetErrorMessage(ProjectDistributionBoardNode distributionBoardNode)
        {
            var mainIncomingDevice = Mvx.IoCProvider.Resolve<IProjectBoardNodeService>().GetMainSwitch(distributionBoardNode);
            var reference = mainIncomingDevice.Reference;
            return string.Format(AppResources.ComplianceReportScreenMainSwitchPresence, _normName, reference);
        }

        private bool CheckMainSwitchPresence(ProjectDistributionBoardNode distributionBoardNode)
        {
            // Any non-empty GUID passes; whether it refers to an existing group is not checked
            // here.
            return distributionBoardNode.DistributionBoard.GuidMainIncomingDeviceGroup != Guid.Empty;
        }
    }
}
