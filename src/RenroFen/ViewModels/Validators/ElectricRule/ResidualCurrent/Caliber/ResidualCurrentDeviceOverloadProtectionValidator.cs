using System.Collections.Generic;
using System.Linq;
using DataLayer.Portable.Installation;
using FluentValidation;
using Message.Portable.Resources;
using MvvmCross;
using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Services;
using RenroFen.ViewModels.Validators.Helpers;

namespace RenroFen.ViewModels.Validators.ElectricRule.ResidualCurrent.Caliber
{
	/// <summary>
	/// Validates if each protected RCD has the correct caliber
	/// </summary>
	public class ResidualCurrentDeviceOverloadProtectionValidator : AbstractValidator<ProjectDistributionBoardNode>
	{
		readonly IInfringedRuleService _infringedRuleService;
		const int ConstantDefaultUseFactor = 1;

		public ResidualCurrentDeviceOverloadProtectionValidator()
		{
			_infringedRuleService = Mvx.IoCProvider.Resolve<IInfringedRuleService>();

			// To warn user immediately after importing multiple branch circuits
			RuleFor(distributionBoardNode => distributionBoardNode)
				.Must(CheckAllCircuits)
				.WithMessage(AppResources.ComplianceReportScreenUnitedKingdomOverloadProtection)
				.WithErrorCode(this.GetType().Name)
				.WithSeverity(Severity.Error);
		}

		/// <summary>
		/// Rebuilt on every call so sums from a previous board do not add to the current one.
		/// </summary>
		Dictionary<ITreeNode, decimal> _protectedCalibersSum;

		bool CheckAllCircuits(ProjectDistributionBoardNode distributionBoardNode)
		{
			//Init
			var powerSourceNominalCurrent = distributionBoardNode.DistributionBoard.PowerSource.NominalCurrent;
			var electricalCircuits = CircuitHelper.GetElectricalCircuits(distributionBoardNode);
			_protectedCalibersSum = new Dictionary<ITreeNode, decimal>();
			var result = true;

			//Loop through all electrical circuits
			foreach (var electricalCircuit in electricalCircuits.Where(c => c.ProtectedResidualCircuitBreaker != null))
			{
				//Calculate usefactor * caliber for this circuit
				var caliber = electricalCircuit.CircuitBreaker.RailProductGroup.GetProduct().Caliber;
				// Example: a 32A breaker with use factor 0.5 adds 16A to its device; breakers
				// without an appliance use factor count fully.
				decimal powerUse = caliber.Value * GetUseFactor(electricalCircuit);

				// Sum power use add to dictionary of protected RCDs
				if (!_protectedCalibersSum.ContainsKey(electricalCircuit.ProtectedResidualCircuitBreaker))
				{
					// Add new entry to dictionary
					_protectedCalibersSum.Add(electricalCircuit.ProtectedResidualCircuitBreaker, powerUse);
				}
				else
				{
					// Update existing entry in the dictionary
					_protectedCalibersSum[electricalCircuit.ProtectedResidualCircuitBreaker] += powerUse;
				}
			}

			//Loop all through dictionary entries
			foreach (KeyValuePair<ITreeNode, decimal> protectedCalibersSumEntry in _protectedCalibersSum)
			{
				var protectedRailProductGroup = protectedCalibersSumEntry.Key.RailProductGroup;

				// A device rated at or above the power source nominal current is exempt, since the
				// supply cannot deliver more than the device carries.
				if (protectedRailProductGroup.GetProduct().Caliber < powerSourceNominalCurrent &&
					protectedRailProductGroup.GetProduct().Caliber < protectedCalibersSumEntry.Value)
				{
					// Each failing device gets its own message, while the validation result gives
					// one board-level message.
					_infringedRuleService.AddInfringedRuleMessage(
						protectedRailProductGroup,
						AppResources.BannerUnitedKingdomOverloadProtection,
						false,
						Severity.Error);
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Gets use factor of circuit if it has a device
		/// in RenroFen 4.0, user can no longer select use factor for alone circuit without device
		/// </summary>
		/// <param name="circuit"></param>
		/// <returns></returns>
		decimal GetUseFactor(Circuit circuit)
		{
			// A missing use factor counts as 1, so the full caliber is summed and the check leans
			// towards flagging.
			return circuit.CircuitBreaker.RailProductGroup.Appliance?.UseFactor ?? ConstantDefaultUseFactor;
		}
	}
}
