/*
 * Checks whether each residual current device can carry the circuits it protects, and reports
 * every device that cannot. FluentValidation runs CheckAllCircuits on the whole circuit list. That
 * method groups the circuits by their protecting device into per-phase sums, judges each device's
 * largest phase sum, and records one message per failing device through IInfringedRuleService. It
 * also fills four StringBuilders that GetErrorMessage later reads. GetErrorMessage therefore only
 * reflects the most recent CheckAllCircuits run on this instance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataLayer.Portable.Installation;
using FluentValidation;
using Message.Portable.Resources;
using MvvmCross;
using RenroFen.Extensions;
using RenroFen.Services;
using RenroFen.ViewModels.Validators.Helpers;

namespace RenroFen.ViewModels.Validators.ElectricRule.ResidualCurrent.Caliber
{
	public class ResidualCurrentDeviceCaliberValidator : BaseResidualCurrentDeviceCaliberValidator
	{
		readonly IInfringedRuleService _infringedRuleService;
		readonly bool _isCaliberSumLimitedTo63A;
		/// <summary>
		/// The initializer is always replaced in the constructor by the rule's expected value.
		/// </summary>
		readonly decimal _defaultCircuitUseFactor = 1;
		readonly Severity _defaultCircuitUseFactorSeverity;
		/// <summary>
		/// Passed to every per-device calculator as its use factors keyed by an int count,
		/// alongside the default factor.
		/// </summary>
		readonly Dictionary<int, decimal> _useFactorsByNumberCircuits;
		/// <summary>
		/// Rebuilt on every CheckAllCircuits run and keyed by the device node, so circuits sharing
		/// a device add into one calculator.
		/// </summary>
		Dictionary<ITreeNode, CaliberSumCalculationPerPhase> _protectedCalibersSum;
		/// <summary>
		/// Each builder collects one name line per failing device for one kind of failure, and
		/// GetErrorMessage reads it afterwards.
		/// </summary>
		private StringBuilder _brokenRule25To40CircuitsText = new StringBuilder();
		private StringBuilder _brokenRule40To63CircuitsText = new StringBuilder();
		private StringBuilder _brokenRule25To63CircuitsText = new StringBuilder();
		private StringBuilder _brokenRuleMoreThan63CircuitText = new StringBuilder();

		public ResidualCurrentDeviceCaliberValidator(
			bool isCaliberSumLimitedTo63A,
			Dictionary<int, decimal> useFactorsByNumberCircuits,
			Models.RuleModel<decimal> circuitUseFactorRule)
		{
			_infringedRuleService = Mvx.IoCProvider.Resolve<IInfringedRuleService>();

			//Default circuit use factor
			_isCaliberSumLimitedTo63A = isCaliberSumLimitedTo63A;
			_defaultCircuitUseFactor = circuitUseFactorRule.ExpectedValue;
			// The rule's severity also tags each per-device message, not only the aggregated
			// validation failure.
			_defaultCircuitUseFactorSeverity = circuitUseFactorRule.Severity;
			_useFactorsByNumberCircuits = useFactorsByNumberCircuits;

			// To warn user immediately after importing multiple branch circuits
			RuleFor(treeNodes => treeNodes)
				.Must(CheckAllCircuits)
				.WithMessage(GetErrorMessage)
				.WithSeverity(circuitUseFactorRule.Severity);
		}

		/// <summary>
		/// Emits a heading and its name list only for the kinds of failure that occurred in the
		/// last check, so an empty section is skipped.
		/// </summary>
		private string GetErrorMessage(List<Circuit> circuits)
		{
			var errorMsg = new StringBuilder();
			if (_brokenRule25To40CircuitsText.Length > 0)
			{
				errorMsg.AppendLine(
					string.Format(AppResources.ComplianceReportReplaceRCCBWithBiggerAggregate, ConstantRCCB25Ampers, ConstantRCCB40Ampers));
				errorMsg.AppendLine(_brokenRule25To40CircuitsText.ToString());
			}
			if (_brokenRule40To63CircuitsText.Length > 0)
			{
				errorMsg.AppendLine(
					string.Format(AppResources.ComplianceReportReplaceRCCBWithBiggerAggregate, ConstantRCCB40Ampers, ConstantRCCB63Ampers));
				errorMsg.AppendLine(_brokenRule40To63CircuitsText.ToString());
			}
			if (_brokenRule25To63CircuitsText.Length > 0)
			{
				errorMsg.AppendLine(
					string.Format(AppResources.ComplianceReportReplaceRCCBWithBiggerAggregate, ConstantRCCB25Ampers, ConstantRCCB63Ampers));
				errorMsg.AppendLine(_brokenRule25To63CircuitsText.ToString());
			}
			// The over-limit list can only be filled while the flag is set, so the flag check here
			// matches how the list was built.
			if (_isCaliberSumLimitedTo63A && _brokenRuleMoreThan63CircuitText.Length > 0)
			{
				errorMsg.AppendLine(AppResources.ComplianceReportReduceNumberOfCircuitsAggregate);
				errorMsg.AppendLine(_brokenRuleMoreThan63CircuitText.ToString());
			}
			return errorMsg.ToString();
		}

		private bool CheckAllCircuits(List<Circuit> circuits)
		{
			//Init
			_protectedCalibersSum = new Dictionary<ITreeNode, CaliberSumCalculationPerPhase>();
			var result = true;
			// Clearing the builders is needed because the validator instance is reused, and
			// otherwise names from an earlier run would stay in the message.
			_brokenRule25To40CircuitsText.Clear();
			_brokenRule25To63CircuitsText.Clear();
			_brokenRule40To63CircuitsText.Clear();
			_brokenRuleMoreThan63CircuitText.Clear();

			//Loop through all electrical circuits
			foreach (var electricalCircuit in circuits.Where(c => c.ProtectedResidualCircuitBreaker != null))
			{
				// Get existing entry from dictionary
				CaliberSumCalculationPerPhase caliberSum;
				// A calculator is created only when a circuit is added, so every entry holds at
				// least one circuit.
				if (!_protectedCalibersSum.ContainsKey(electricalCircuit.ProtectedResidualCircuitBreaker))
				{
					caliberSum = new CaliberSumCalculationPerPhase(electricalCircuit.ProtectedResidualCircuitBreaker, _useFactorsByNumberCircuits, _defaultCircuitUseFactor);
					_protectedCalibersSum.Add(electricalCircuit.ProtectedResidualCircuitBreaker, caliberSum);
				}
				else
				{
					caliberSum = _protectedCalibersSum[electricalCircuit.ProtectedResidualCircuitBreaker];
				}
				// Update calculator for the dictionary entry
				caliberSum.UpdateCalculator(electricalCircuit);
			}

			//Loop all through dictionary entries
			foreach (var protectedCalibersSumEntry in _protectedCalibersSum)
			{
				var protectedRailProductGroup = protectedCalibersSumEntry.Key.RailProductGroup;
				var caliberSum = protectedCalibersSumEntry.Value;

				// The check uses the largest phase sum, so on a three-phase device a single
				// overloaded phase is enough to fail it.
				var maxCaliberSumAmongPhases = caliberSum.GetCaliberSumPerPhases().Max(cs => cs.Value);
				// With the limit on, a sum above ConstantRCCB63Ampers is reported as needing fewer
				// circuits, because no replacement device would be large enough. With the limit
				// off, the same sum falls through to the replacement checks below.
				if (_isCaliberSumLimitedTo63A && maxCaliberSumAmongPhases > ConstantRCCB63Ampers)
				{
					//Create error
					var overLoadMsg = caliberSum.IsThreePhase
						? string.Format(AppResources.ComplianceReportReduceNumberOfCircuitsThreePhase,
						   caliberSum.GetOverloadedPhases(ConstantRCCB63Ampers))
						: string.Format(AppResources.ComplianceReportReduceNumberOfCircuits, ConstantRCCB63Ampers);
					_infringedRuleService.AddInfringedRuleMessage(protectedRailProductGroup, overLoadMsg, false, _defaultCircuitUseFactorSeverity);
					_brokenRuleMoreThan63CircuitText.AppendLine(protectedRailProductGroup.GetCircuitName(true));
					result = false;
				}
				else
				{
					//RCCB 25A -> 40A
					if (maxCaliberSumAmongPhases > ConstantRCCB25Ampers &&
						maxCaliberSumAmongPhases <= ConstantRCCB40Ampers &&
						protectedRailProductGroup.GetProduct().Caliber == ConstantRCCB25Ampers)
					{
						//Create error
						_infringedRuleService.AddInfringedRuleMessage(
							protectedRailProductGroup,
							string.Format(AppResources.ComplianceReportReplaceRCCBWithBigger, ConstantRCCB25Ampers, ConstantRCCB40Ampers),
							false,
							_defaultCircuitUseFactorSeverity);
						_brokenRule25To40CircuitsText.AppendLine(protectedRailProductGroup.GetCircuitName(true));
						result = false;
						// Skips the remaining checks for this device once it has been reported.
						continue;
					}

					//RCCB 25A -> 63A
					if (maxCaliberSumAmongPhases > ConstantRCCB40Ampers &&
						protectedRailProductGroup.GetProduct().Caliber == ConstantRCCB25Ampers)
					{
						//Create error
						_infringedRuleService.AddInfringedRuleMessage(
							protectedRailProductGroup,
							string.Format(AppResources.ComplianceReportReplaceRCCBWithBigger, ConstantRCCB25Ampers, ConstantRCCB63Ampers),
							false,
							_defaultCircuitUseFactorSeverity);
						_brokenRule25To63CircuitsText.AppendLine(protectedRailProductGroup.GetCircuitName(true));
						result = false;
						continue;
					}

					//RCCB 40A -> 63A
					if (maxCaliberSumAmongPhases > ConstantRCCB40Ampers &&
						protectedRailProductGroup.GetProduct().Caliber == ConstantRCCB40Ampers)
					{
						//Create error
						_infringedRuleService.AddInfringedRuleMessage(
							protectedRailProductGroup,
							string.Format(AppResources.ComplianceReportReplaceRCCBWithBigger, ConstantRCCB40Ampers, ConstantRCCB63Ampers),
							false,
							_defaultCircuitUseFactorSeverity);
						_brokenRule40To63CircuitsText.AppendLine(protectedRailProductGroup.GetCircuitName(true));
						result = false;
					}
				}
			}

			// False if any device failed. This makes FluentValidation call GetErrorMessage with
			// the builders filled above.
			return result;
		}
	}
}
