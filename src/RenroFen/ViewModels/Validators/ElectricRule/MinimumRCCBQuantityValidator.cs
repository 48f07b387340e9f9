using System.Linq;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using FluentValidation;

using RenroFen.Extensions;
using RenroFen.Models;

namespace RenroFen.ViewModels.Validators.ElectricRule
{
    /// <summary>
    /// NF C 15-100 (Ac6.6.11 1 – 1) :At least two RCCBs shall be used per scheme.
    /// </summary>
    public class MinimumRCCBQuantityValidator : AbstractValidator<ProjectDistributionBoardNode>
    {
        private readonly int _minimumRCCBQuantity;
        private readonly ProductElectricalBehaviorType[] _productElectricalBehaviorTypes;
        private readonly bool _areElectricalCarStationAndLiftExcluded;

        /// <summary>
        /// Initializes a new instance of the <see cref="MinimumRCCBQuantityValidator"/> class.
        /// </summary>
        /// <param name="minimumRCCBQuantityRule">Minimum RCCB quantity Rule.</param>
        /// <param name="productElectricalBehaviorTypes">Type of products to seek for at least X times</param>
        /// <param name="areElectricalCarStationAndLiftExcluded">is Electrical CarStation And Lift Excluded</param>
        /// <param name="errorMessageFunc">Error message format whith minimum RCCB quantity</param>
        public MinimumRCCBQuantityValidator(RuleModel<int> minimumRCCBQuantityRule,
                                            ProductElectricalBehaviorType[] productElectricalBehaviorTypes,
                                            RuleModel<bool> areElectricalCarStationAndLiftExcluded,
                                            System.Func<string> errorMessageFunc)
        {
            _minimumRCCBQuantity = minimumRCCBQuantityRule.ExpectedValue;
            _productElectricalBehaviorTypes = productElectricalBehaviorTypes;
            _areElectricalCarStationAndLiftExcluded = areElectricalCarStationAndLiftExcluded.ExpectedValue;
            // The check runs over the rails of the distribution board, not over the circuits.
            RuleFor(distributionBoardNode => distributionBoardNode.GetRails())
                .Must(CheckMinimumRCCBQuantity)
                .WithSeverity(minimumRCCBQuantityRule.Severity)
                .WithMessage((node, rails) =>
                {
                    return errorMessageFunc.Invoke();
                });
        }

        private bool CheckMinimumRCCBQuantity(System.Collections.Generic.List<IDistributionRail> rails)
        {
            int rccbCount = 0;
            int rccbCountExceptElectricalCarStationAndLift = 0;
            foreach (IDistributionRail rail in rails)
            {
                foreach (IRailProductGroup railProductGroup in rail.RailProductsGroups)
                {
                    // Any product whose electrical behavior is in the configured list counts, so
                    // the caller decides which device types count as RCCBs.
                    if (_productElectricalBehaviorTypes.Contains(railProductGroup.GetProduct().ElectricalBehavior))
                    {
                        rccbCount++;
                    }
                    // Lift and charging-station groups whose product type is in the list are
                    // counted on their own here, and are then subtracted from the
                    // total.
                    if (_areElectricalCarStationAndLiftExcluded && railProductGroup.Appliance != null
                        && _productElectricalBehaviorTypes.Contains(railProductGroup.GetProduct().ElectricalBehavior))
                    {
                        if (railProductGroup.Appliance.IsLift || railProductGroup.Appliance.IsElectricVehicleChargingStation)
                        {
                            rccbCountExceptElectricalCarStationAndLift++;
                        }
                    }
                }
            }
            // For example, 3 matching devices, one feeding a lift, with a minimum of 2 gives 3 - 1
            // = 2, which passes. With the exclusion off, nothing is subtracted.
            if ((rccbCount - rccbCountExceptElectricalCarStationAndLift) >= _minimumRCCBQuantity)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
