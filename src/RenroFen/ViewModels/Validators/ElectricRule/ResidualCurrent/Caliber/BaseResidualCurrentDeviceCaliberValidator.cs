/*
 * Shared base for validators of a circuit list that compare residual current breaker calibers; it
 * registers no rules of its own.
 */
using System.Collections.Generic;
using FluentValidation;
using RenroFen.ViewModels.Validators.Helpers;

namespace RenroFen.ViewModels.Validators.ElectricRule.ResidualCurrent.Caliber
{
    public class BaseResidualCurrentDeviceCaliberValidator : AbstractValidator<List<Circuit>>
    {
        /// <summary>
        /// Caliber values that derived validators compare with a product's Caliber.
        /// </summary>
        protected const int ConstantRCCB25Ampers = 25;
        protected const int ConstantRCCB40Ampers = 40;
        protected const int ConstantRCCB63Ampers = 63;

        public BaseResidualCurrentDeviceCaliberValidator()
        {
        }
    }
}
