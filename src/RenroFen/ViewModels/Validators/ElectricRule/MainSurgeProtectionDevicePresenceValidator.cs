/*
 * Fails a board that has no main surge protection device group recorded, using the severity and
 * norm name from the supplied rule model. The message comes from GetErrorMessage, which looks up
 * the board's main surge protection device through the project board node service and names its
 * product reference.
 */
using System.Linq;
using DataLayer.Portable.Installation;
using FluentValidation;
using Message.Portable.Resources;
using MvvmCross;
using RenroFen.Models;
using RenroFen.Services;

namespace RenroFen.ViewModels.Validators.ElectricRule
{
    /// <summary>
    /// Check presence within a distribution board
    /// of a main surge protection device
    /// </summary>
    public class MainSurgeProtectionDevicePresenceValidator : AbstractValidator<ProjectDistributionBoardNode>
    {
        /// <summary>
        /// Used only to fill the failure message.
        /// </summary>
        private readonly string _normName;
        public MainSurgeProtectionDevicePresenceValidator(RuleModel<string> normNameRule)
        {
            _normName = normNameRule.ExpectedValue;
            RuleFor(distributionBoardNode => distributionBoardNode)
                .Must(CheckMainSwitchPresence)
                .WithMessage(GetErrorMessage)
                .WithSeverity(normNameRule.Severity);

        }

        /// <summary>
        /// FluentValidation calls this message function when the rule fails. The reference gets the
        /// prefix "2 x " whenever the device's quantity exceeds 1 and is then formatted together
        /// with the norm name.
        /// </summary>
        private string GetErrorMessage(ProjectDistributionBoardNode distributionBoardNode)
        {
            var mainIncomingDevice = Mvx.IoCProvider.Resolve<IProjectBoardNodeService>().GetMainSurgeProtectionDevice(distributionBoardNode);
            var reference = mainIncomingDevice.Product.Reference;
            if (mainIncomingDevice.Quantity > 1)
            {
                reference = "2 x " + reference;
            }
            return string.Format(AppResources.ComplianceReportScreenMainSurgeProtectionDevicePresence, _normName, reference);
        }

        /// <summary>
        /// Passes when the array is non-null and not empty.
        /// </summary>
        private bool CheckMainSwitchPresence(ProjectDistributionBoardNode distributionBoardNode)
        {
            // A null or empty array counts as missing.
            return distributionBoardNode.DistributionBoard.GuidMainSurgeProtectionDeviceGroupArray?.Any() == true;
        }
    }
}
