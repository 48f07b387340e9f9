/*
 * Polish real-time validation on the VDE base: it passes true to the base constructor, names the
 * norm "PN 60364", and supplies the default use factor and the use factors by circuit count.
 */
using FluentValidation;
using RenroFen.Models;
using System.Collections.Generic;
using RenroFen.ViewModels.Validators.ElectricRule;

namespace RenroFen.ViewModels.Validators
{
    public class ProjectPolishStandardRealTimeValidator : ProjectVdeStandardRealTimeValidator
    {
        private const string ConstantNormName = "PN 60364";

        public ProjectPolishStandardRealTimeValidator() : base(true)
        {
        }

        public override RuleModel<string> NormNameRule => new RuleModel<string>()
        {
            ExpectedValue = ConstantNormName
        };

        private static readonly decimal ConstantDefaultCircuitUseFactor = 0.5m;
        /// <summary>
        /// A default factor of 0.5 is set, with no severity given.
        /// </summary>
        protected override RuleModel<decimal> DefaultCircuitUseFactorRule => new RuleModel<decimal>
        {
            ExpectedValue = ConstantDefaultCircuitUseFactor
        };

        /// <summary>
        /// A new dictionary is built on every read, so changing one copy does not affect later
        /// reads. Counts 1 to 3 map to 0.8, 4 and 5 to 0.7, and 6 to 9 to 0.6. Counts outside 1 to
        /// 9 have no entry.
        /// </summary>
        protected override Dictionary<int, decimal> UseFactorsByNumberCircuits => new Dictionary<int, decimal>
        {
            { 1, 0.8m },
            { 2, 0.8m },
            { 3, 0.8m },
            { 4, 0.7m },
            { 5, 0.7m },
            { 6, 0.6m },
            { 7, 0.6m },
            { 8, 0.6m },
            { 9, 0.6m }
        };
    }
}
