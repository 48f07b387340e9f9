/*
 * Checks a list of circuits against protection rules for four groups of appliances: hobs, washing
 * machines and charging sockets; freezers; computers; and vehicle charging stations. Each rule
 * selects its circuits by appliance flag and passes them to CheckSpecificProtection. That method
 * finds the residual current device protecting each circuit and tests it with a rule-specific
 * check function. Failures go through ApplyError, which reports each one to the infringed-rule
 * service and collects circuit names in a shared builder. CheckSpecificProtection clears that
 * builder at the start of every call, and the first rule's message reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using FluentValidation;
using MvvmCross;
using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Services;
using RenroFen.ViewModels.Validators.Helpers;
using Message.Portable.Resources;
using Xamarin.Forms;

namespace RenroFen.ViewModels.Validators.ElectricRule
{
	public class FrenchSpecificProtectionValidator :
		AbstractValidator<List<Circuit>>
	{
		private readonly IInfringedRuleService _infringedRuleService;
		private readonly ResidualCurrentBreakerType _rcbFirstType;
		private readonly ResidualCurrentBreakerType _rcbSecondType;
		private readonly int _rcbCaliber;
		private readonly int _rcbCaliberChargingStation;
		private readonly int _ultimateBreakingCapacity;
		/// <summary>
		/// Holds failing circuit names from the most recent CheckSpecificProtection call only, one
		/// per line, because each call clears it first.
		/// </summary>
		private StringBuilder _brokenRuleCircuitsText;

		public FrenchSpecificProtectionValidator(ResidualCurrentBreakerType rcbFirstType,
			ResidualCurrentBreakerType rcbSecondType, RuleModel<int> rcbCaliberRule,
			RuleModel<int> rcbCaliberChargingStationRule, RuleModel<int> ultimateBreakingCapacityRule)
		{
			_brokenRuleCircuitsText = new StringBuilder();
			_infringedRuleService = Mvx.IoCProvider.Resolve<IInfringedRuleService>();
			_rcbFirstType = rcbFirstType;
			_rcbSecondType = rcbSecondType;
			// Only the expected values are stored here; the caliber rules' severities are read
			// directly by the rule definitions below.
			_rcbCaliber = rcbCaliberRule.ExpectedValue;
			_rcbCaliberChargingStation = rcbCaliberChargingStationRule.ExpectedValue;
			_ultimateBreakingCapacity = ultimateBreakingCapacityRule.ExpectedValue;

			// Hobs, washing machines and vehicle charging sockets need a device of either residual
			// current breaker type, with no caliber limit and no dedication; the final false
			// attaches errors to the protecting device rather than to the circuit breaker.
			RuleFor(x => x).Must(circuits => CheckSpecificProtection(circuits, circuit => circuit.CircuitBreaker
						.RailProductGroup.Appliance.IsHob || circuit.CircuitBreaker.RailProductGroup.Appliance
						.IsWashingMachine || circuit.CircuitBreaker.RailProductGroup.Appliance
						.IsElectricVehicleChargingSocket, treeNodeModel =>
						CheckRCBFirstType(treeNodeModel) || CheckRCBSecondType(treeNodeModel), false,
						treeNodeModel => AppResources.ComplianceReportSpecificProtectionError, false))
				.WithMessage(circuits =>
				{
					StringBuilder sb = new StringBuilder();
					sb.AppendLine(AppResources.ComplianceReportSpecificProtectionAggregate);

					sb.AppendLine(_brokenRuleCircuitsText.ToString());

					return sb.ToString();
				});

			// Freezers need a dedicated device of the first type with at least the expected
			// caliber; severity is fixed at Error here, while the computer and charging-station
			// rules take it from their rule models.
			RuleFor(x => x)
				.Must(circuits => CheckSpecificProtection(circuits, circuit => circuit.CircuitBreaker
						.RailProductGroup.Appliance.IsFreezer, CheckRCBTypeAndCaliber, true,
						treeNodeModel => AppResources.ComplianceReportSpecificProtectionFreezer))
				.WithSeverity(Severity.Error)
				.WithMessage((circuits, circuitList) => AppResources.ComplianceReportSpecificProtectionFreezer);

			RuleFor(x => x)
				.Must(circuits => CheckSpecificProtection(circuits, circuit => circuit.CircuitBreaker
						.RailProductGroup.Appliance.IsComputer, CheckRCBTypeAndCaliber, true,
						treeNodeModel => AppResources.ComplianceReportSpecificProtectionComputer, true,
						rcbCaliberRule.Severity))
				.WithSeverity(rcbCaliberRule.Severity)
				.WithMessage((circuits, circuitList) => AppResources.ComplianceReportSpecificProtectionComputer);

			// Charging stations are checked like computers, but the device's ultimate breaking
			// capacity must also equal the rule value.
			RuleFor(x => x)
				.Must(circuits => CheckSpecificProtection(circuits, circuit => circuit.CircuitBreaker
						.RailProductGroup.Appliance.IsElectricVehicleChargingStation,
						CheckVehicleChargingStation, true,
						treeNodeModel => AppResources.ComplianceReportSpecificProtectionChargingStation, true,
						rcbCaliberChargingStationRule.Severity))
				.WithSeverity(rcbCaliberChargingStationRule.Severity)
				.WithMessage((circuits, circuitList) =>
					AppResources.ComplianceReportSpecificProtectionChargingStation);
		}

		private bool CheckSpecificProtection(List<Circuit> circuits, Func<Circuit, bool> predicate,
			Func<ITreeNode, bool> checkingFunciton, bool mustBeDedicated,
			Func<ITreeNode, string> errorMessageFunction, bool applyErrorToBreaker = true,
			Severity severity = Severity.Error)
		{
			bool result = true;
			_brokenRuleCircuitsText.Clear();

			foreach (Circuit circuit in circuits.Where(predicate))
			{
				// Without a separate protecting device, the circuit breaker may itself be a
				// residual current breaker, and then it is checked in its place.
				if (circuit.ProtectedResidualCircuitBreaker == null)
				{
					if (circuit.CircuitBreaker.RailProductGroup.IsResidualCurrentBreaker())
					{
						if (mustBeDedicated)
						{
							// The comparison is false when Children is null, so a device without a
							// child list counts as dedicated; two children fail, one passes.
							if (circuit.CircuitBreaker.Children?.Count > 1)
							{
								ApplyError(circuit.CircuitBreaker, errorMessageFunction);
								result = false;
								continue;
							}
						}

						if (!checkingFunciton(circuit.CircuitBreaker))
						{
							ApplyError(circuit.CircuitBreaker, errorMessageFunction);
							result = false;
						}
					}
					else
					{
						// Only this path passes the caller's severity; every other failure in this
						// method is recorded with the default Error.
						ApplyError(circuit.CircuitBreaker, errorMessageFunction, severity);
						result = false;
					}

					continue;
				}

				if (mustBeDedicated)
				{
					if (circuit.ProtectedResidualCircuitBreaker.Children?.Count > 1)
					{
						// applyErrorToBreaker decides whether the message is attached to this
						// circuit's breaker or to the residual current device that protects it.
						if (applyErrorToBreaker)
						{
							ApplyError(circuit.CircuitBreaker, errorMessageFunction);
						}
						else
						{
							ApplyError(circuit.ProtectedResidualCircuitBreaker, errorMessageFunction);
						}

						result = false;
						// Skipping the type check after a dedication failure means each circuit
						// produces at most one error.
						continue;
					}
				}

				if (!checkingFunciton(circuit.ProtectedResidualCircuitBreaker))
				{
					if (applyErrorToBreaker)
					{
						ApplyError(circuit.CircuitBreaker, errorMessageFunction);
					}
					else
					{
						ApplyError(circuit.ProtectedResidualCircuitBreaker, errorMessageFunction);
					}
					
					result = false;
				}
			}

			return result;
		}

		private void ApplyError(ITreeNode treeNode, Func<ITreeNode, string> errorMessageFunction,
			Severity severity = Severity.Error)
		{
			_infringedRuleService.AddInfringedRuleMessage(treeNode.RailProductGroup,
				errorMessageFunction(treeNode), true, severity);
			string circuitName = treeNode.RailProductGroup.GetCircuitName(true);

			// Several circuits can share one device, so a name the text already contains is not
			// appended again.
			if (_brokenRuleCircuitsText.ToString().Contains(circuitName) == false)
			{
				_brokenRuleCircuitsText.AppendLine(circuitName);
			}
		}

		private bool CheckRCBFirstType(ITreeNode residualCurrentDevice)
		{
			return residualCurrentDevice.RailProductGroup.GetProduct().ResidualCurrentBreakerType ==
			       _rcbFirstType;
		}

		private bool CheckRCBSecondType(ITreeNode residualCurrentDevice)
		{
			return residualCurrentDevice.RailProductGroup.GetProduct().ResidualCurrentBreakerType ==
			       _rcbSecondType;
		}

		/// <summary>
		/// Requires the first type and a caliber of at least the rule value; for example, with an
		/// expected value of 30, a first-type device of 40 passes, one of 25 fails, and any
		/// second-type device fails.
		/// </summary>
		private bool CheckRCBTypeAndCaliber(ITreeNode residualCurrentDevice)
		{
			if (CheckRCBFirstType(residualCurrentDevice))
			{
				return residualCurrentDevice.RailProductGroup.GetProduct().Caliber >= _rcbCaliber;
			}

			return false;
		}

		private bool CheckVehicleChargingStation(ITreeNode residualCurrentDevice)
		{
			if (CheckRCBFirstType(residualCurrentDevice))
			{
				// Breaking capacity must match exactly, so a higher value than the rule's also
				// fails.
				return residualCurrentDevice.RailProductGroup.GetProduct().Caliber >=
				       _rcbCaliberChargingStation && residualCurrentDevice.RailProductGroup
					       .GetProduct()
					       .UltimateBreakingCapacity230 == _ultimateBreakingCapacity;
			}

			return false;
		}
	}
}
