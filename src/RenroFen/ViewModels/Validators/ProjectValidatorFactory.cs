/*
 * Chooses which market-specific project validators to build, using flags from the injected market
 * feature service. Both create methods test the markets in the same order: German, Polish,
 * Swedish, Netherlands, Swiss, United Kingdom. Each returns a new validator for the first flag
 * that is true and falls back to the French validator when none is set. For a given set of flags,
 * the real-time and delayed validators therefore belong to the same market.
 */
#region Using Directives

using RenroFen.Services;

#endregion

namespace RenroFen.ViewModels.Validators
{
    public class ProjectValidatorFactory : IProjectValidatorFactory
    {
        private readonly IMarketFeatureService _marketFeatureService;

        public ProjectValidatorFactory(IMarketFeatureService marketFeatureService)
        {
            _marketFeatureService = marketFeatureService;
        }

        /// <summary>
        /// Order decides the result when several flags are true: with both IsGermanMarket and
        /// IsSwissMarket set, the German validator is returned. Each call returns a new instance.
        /// </summary>
        public IProjectBaseRealTimeValidator CreateProjectRealTimeValidatorInstance()
        {
            if (_marketFeatureService.IsGermanMarket)
            {
                return new ProjectGermanStandardRealTimeValidator();
            }

            if (_marketFeatureService.IsPolishMarket)
            {
                return new ProjectPolishStandardRealTimeValidator();
            }

            if (_marketFeatureService.IsSwedishMarket)
            {
                return new ProjectSwedishStandardRealTimeValidator();
            }

            if (_marketFeatureService.IsNetherlandsMarket)
            {
                return new ProjectNederlandStandardRealTimeValidator();
            }

            if (_marketFeatureService.IsSwissMarket)
            {
                return new ProjectSwissStandardRealTimeValidator();
            }

            if (_marketFeatureService.IsUnitedKingdomMarket)
            {
                return new ProjectUnitedKingdomStandardRealTimeValidator();
            }

            return new ProjectFrenchStandardRealTimeValidator();
        }

        /// <summary>
        /// Keep this chain in the same order as the real-time one; otherwise a multi-flag setup
        /// could pair validators of two different markets.
        /// </summary>
        public IProjectBaseDelayedValidator CreateProjectDelayedValidatorInstance()
        {
            if (_marketFeatureService.IsGermanMarket)
            {
                return new ProjectGermanStandardDelayedValidator();
            }

            if (_marketFeatureService.IsPolishMarket)
            {
                return new ProjectPolishStandardDelayedValidator();
            }

            if (_marketFeatureService.IsSwedishMarket)
            {
                return new ProjectSwedishStandardDelayedValidator();
            }

            if (_marketFeatureService.IsNetherlandsMarket)
            {
                return new ProjectNederlandStandardDelayedValidator();
            }

            if (_marketFeatureService.IsSwissMarket)
            {
                return new ProjectSwissStandardDelayedValidator();
            }

            if (_marketFeatureService.IsUnitedKingdomMarket)
            {
                return new ProjectUnitedKingdomStandardDelayedValidator();
            }

            return new ProjectFrenchStandardDelayedValidator();
        }
    }
}
