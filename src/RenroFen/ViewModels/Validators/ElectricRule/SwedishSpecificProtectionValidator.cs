/*
 * Checks whether a distribution board's main incoming rotary switch is large enough for the
 * current its circuits draw. The rule works out a per-phase caliber sum through
 * MainSwitchCaliberSumCalculationPerPhase, then compares the highest phase sum with the 40, 63 and
 * 80 thresholds and the switch's own caliber. Each breach is reported twice: once right away to
 * the infringed rule service, against the switch's product group, and once by filling one of three
 * text buffers. GetErrorMessage later turns those buffers into the validation message, so it
 * depends on the check having run first on the same instance.
 */
using FluentValidation;
using FluentValidation.Results;
using FluentValidation.Validators;
using RenroFen.Services;
using RenroFen.ViewModels.Validators.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using RenroFen.Extensions;
using MvvmCross;

namespace RenroFen.ViewModels.Validators.ElectricRule
{
    public class SwedishSpecificProtectionValidator : AbstractValidator<List<Circuit>>
    {
        private const int ConstantMainSwitch40Ampers = 40;
        private const int ConstantMainSwitch63Ampers = 63;
        private const int ConstantMainSwitch80Ampers = 80;
        /// <summary>
        /// Resolved from the MvvmCross IoC container inside the constructor, so the service must
        /// already be registered before this validator is built.
        /// </summary>
        private readonly IInfringedRuleService _infringedRuleService;
        private readonly decimal _defaultCircuitUseFactor;
        /// <summary>
        /// Use factors keyed by an integer circuit count. They are handed to the per-phase
        /// calculator together with a default factor of one.
        /// </summary>
        private readonly Dictionary<int, decimal> _useFactorsByNumberCircuits;
        /// <summary>
        /// There is one buffer per threshold band. Each holds the main switch's circuit name when
        /// that band was breached in the last check, and GetErrorMessage adds a section only for
        /// buffers that are not empty.
        /// </summary>
        private readonly StringBuilder _brokenRule40To63CircuitsText;
        private readonly StringBuilder _brokenRule63To80CircuitsText;
        private readonly StringBuilder _brokenRuleMoreThan80CircuitsText;
        private ProjectDistributionBoardNode _distributionBoardNode;
        /// <summary>
        /// Holds the phases whose sum exceeded 80. It is reassigned only in the over-80 case, which
        /// is also the only case that fills the buffer that causes GetErrorMessage to read it.
        /// </summary>
        private List<Phase> _phaseListMoreThan80;

        public SwedishSpecificProtectionValidator(ProjectDistributionBoardNode distributionBoardNode,
            Dictionary<int, decimal> useFactorsByNumberCircuits)
        {
            _defaultCircuitUseFactor = decimal.One;
            _brokenRule40To63CircuitsText = new StringBuilder();
            _brokenRule63To80CircuitsText = new StringBuilder();
            _brokenRuleMoreThan80CircuitsText = new StringBuilder();
            _phaseListMoreThan80 = new List<Phase>();
            _infringedRuleService = Mvx.IoCProvider.Resolve<IInfringedRuleService>();
            _distributionBoardNode = distributionBoardNode;
            _useFactorsByNumberCircuits = useFactorsByNumberCircuits;

            RuleFor(circuits => circuits).Must(circuits =>
            {
                return CheckMainIncomingSwitchCaliber(circuits);
            }).WithMessage(GetErrorMessage).WithSeverity(Severity.Error);
        }

        /// <summary>
        /// The local values equal the 40 and 63 constants and are only compared with the switch
        /// caliber. All three buffers are cleared first so that results from an earlier run do not
        /// leak into this message.
        /// </summary>
        private bool CheckMainIncomingSwitchCaliber(List<Circuit> circuits)
        {
            var constantMainSwitch40AmpersOrDefault = ConstantMainSwitch40Ampers;
            var constantMainSwitch63AmpersOrDefault = ConstantMainSwitch63Ampers;
            _brokenRule40To63CircuitsText.Clear();
            _brokenRule63To80CircuitsText.Clear();
            _brokenRuleMoreThan80CircuitsText.Clear();
            var result = true;
            // The main switch is taken to be the first product group on the first rail of the
            // board.
            var mainSwitchRailProductGroup = _distributionBoardNode.GetRails().FirstOrDefault().RailProductsGroups.FirstOrDefault();

            // When that product is not a main incoming rotary switch, the rule passes with nothing
            // recorded.
            if (!mainSwitchRailProductGroup.GetProduct().IsMainIncomingRotarySwitch)
            {
                return result;
            }

            // The calculator needs the power source's network type as well as the use factors to
            // spread the circuits' calibers across phases.
            var mainSwitchCalculator = new MainSwitchCaliberSumCalculationPerPhase(_distributionBoardNode.DistributionBoard.PowerSource.PowerNetworkType,
                _useFactorsByNumberCircuits, _defaultCircuitUseFactor);

            mainSwitchCalculator.UpdateCalculator(circuits);

            var caliberSumPerPhases = mainSwitchCalculator.GetCaliberSumPerPhases();

            // Only the most heavily loaded phase decides the band. For example, sums of 50, 70 and
            // 30 give 70, which falls in the 63 to 80 band.
            var maxCaliberSumPerPhases = caliberSumPerPhases.Max(cs => cs.Value);
            var defaultMainSwitchProductCaliber = mainSwitchRailProductGroup.GetProduct().Caliber;

            // In the band above 40 and up to 63, only a 40 switch is flagged, to be replaced with
            // 63. A switch of any other caliber passes here.
            if (maxCaliberSumPerPhases > ConstantMainSwitch40Ampers && maxCaliberSumPerPhases <= ConstantMainSwitch63Ampers
                                                                    && defaultMainSwitchProductCaliber == constantMainSwitch40AmpersOrDefault)
            {
                _infringedRuleService.AddInfringedRuleMessage(mainSwitchRailProductGroup,
                    string.Format(Message.Portable.Resources.AppResources.ComplianceReportReplaceMainSwitchWithBigger,
                        ConstantMainSwitch40Ampers, ConstantMainSwitch63Ampers), false, Severity.Error);
                _brokenRule40To63CircuitsText.AppendLine(mainSwitchRailProductGroup.GetCircuitName(true));
                result = false;
            }

            // In the band above 63 and up to 80, a 40 switch is flagged for 40 to 80 and a 63
            // switch for 63 to 80. The two calibers exclude each other, so at most one message is
            // added.
            if (maxCaliberSumPerPhases > ConstantMainSwitch63Ampers && maxCaliberSumPerPhases <= ConstantMainSwitch80Ampers)
            {
                if (defaultMainSwitchProductCaliber == constantMainSwitch40AmpersOrDefault)
                {
                    _infringedRuleService.AddInfringedRuleMessage(mainSwitchRailProductGroup,
                        string.Format(Message.Portable.Resources.AppResources.ComplianceReportReplaceMainSwitchWithBigger,
                            ConstantMainSwitch40Ampers, ConstantMainSwitch80Ampers), false, Severity.Error);
                    _brokenRule63To80CircuitsText.AppendLine(mainSwitchRailProductGroup.GetCircuitName(true));
                    result = false;
                }

                if (defaultMainSwitchProductCaliber == constantMainSwitch63AmpersOrDefault)
                {
                    _infringedRuleService.AddInfringedRuleMessage(mainSwitchRailProductGroup,
                        string.Format(Message.Portable.Resources.AppResources.ComplianceReportReplaceMainSwitchWithBigger,
                            ConstantMainSwitch63Ampers, ConstantMainSwitch80Ampers), false, Severity.Error);
                    _brokenRule63To80CircuitsText.AppendLine(mainSwitchRailProductGroup.GetCircuitName(true));
                    result = false;
                }
            }

            // Above 80, the rule fails whatever the switch caliber is, and the message lists every
            // phase over 80, not just the highest.
            if (maxCaliberSumPerPhases > ConstantMainSwitch80Ampers)
            {
                _phaseListMoreThan80 = caliberSumPerPhases.Where(cs => cs.Value > ConstantMainSwitch80Ampers).Select(cs => cs.Key).ToList();
                _infringedRuleService.AddInfringedRuleMessage(mainSwitchRailProductGroup,
                    string.Format(Message.Portable.Resources.AppResources.ComplianceReportMainSwitchBiggerThan80,
                        PhaseListToString(_phaseListMoreThan80)), false, Severity.Error);
                _brokenRuleMoreThan80CircuitsText.AppendLine(mainSwitchRailProductGroup.GetCircuitName(true));
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Builds the message from the buffers filled by the latest CheckMainIncomingSwitchCaliber
        /// run, using the same formatted texts that were sent to the infringed rule service.
        /// </summary>
        private string GetErrorMessage(List<Circuit> circuits)
        {
            StringBuilder errorMessages = new StringBuilder();

            if (_brokenRule40To63CircuitsText.Length != 0)
            {
                errorMessages.AppendLine(string.Format(Message.Portable.Resources.AppResources.ComplianceReportReplaceMainSwitchWithBigger,
                    ConstantMainSwitch40Ampers, ConstantMainSwitch63Ampers));
                errorMessages.AppendLine(_brokenRule40To63CircuitsText.ToString());
            }
            if (_brokenRule63To80CircuitsText.Length != 0)
            {
                errorMessages.AppendLine(string.Format(Message.Portable.Resources.AppResources.ComplianceReportReplaceMainSwitchWithBigger,
                    ConstantMainSwitch63Ampers, ConstantMainSwitch80Ampers));
                errorMessages.AppendLine(_brokenRule63To80CircuitsText.ToString());
            }
            if (_brokenRuleMoreThan80CircuitsText.Length != 0)
            {
                errorMessages.AppendLine(string.Format(Message.Portable.Resources.AppResources.ComplianceReportMainSwitchBiggerThan80,
                    PhaseListToString(_phaseListMoreThan80)));
                errorMessages.AppendLine(_brokenRuleMoreThan80CircuitsText.ToString());
            }

            return errorMessages.ToString();
        }

        /// <summary>
        /// Joins the phases with a comma and a space between them but not after the last one.
        /// Phases A and B give "A, B", and an empty list gives an empty string.
        /// </summary>
        private string PhaseListToString(List<Phase> phases)
        {
            string s = string.Empty;
            for (int i = 0; i < phases.Count; i++)
            {
                s += phases[i].ToString();
                if (i != phases.Count - 1)
                {
                    s += ", ";
                }
            }

            return s;
        }
    }
}
