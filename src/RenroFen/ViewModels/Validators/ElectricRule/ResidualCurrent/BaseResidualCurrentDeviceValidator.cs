/*
 * Provides a FluentValidation base for validators over a list of circuits, holding the expected
 * residual operating current value of 30 that derived validators compare against.
 */
using FluentValidation;
using System.Collections.Generic;
using DataLayer.Portable.Catalog;
using RenroFen.Extensions;
using RenroFen.ViewModels.Validators.Helpers;

namespace RenroFen.ViewModels.Validators.ElectricRule.ResidualCurrent
{
    public class BaseResidualCurrentDeviceValidator : AbstractValidator<List<Circuit>>
    {
        protected const int ConstantExpectedResidualOperatingCurrent = 30;

        public BaseResidualCurrentDeviceValidator()
        {
        }
    }
}
