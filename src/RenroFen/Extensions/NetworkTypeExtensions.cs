/*
 * Converts a network type either into its localized name or into a pole count. Both conversions
 * use the same three cases: single phase, three phase, and three phase with a neutral conductor.
 * Any other value gives an empty string or a pole count of 0.
 */
using DataLayer.Portable.Catalog;
using Message.Portable.Resources;

namespace RenroFen.Extensions
{
    public static class NetworkTypeExtensions
    {
        /// <summary>
        /// Single phase has two poles, three phase has three, and three phase with a neutral
        /// conductor has four, the extra pole being the neutral.
        /// </summary>
        private const int ConstantSinglePhasePoleNumber = 2;
        private const int ConstantThreePhasePoleNumber = 3;
        private const int ConstantThreePhaseNeutralPoleNumber = 4;

        #region ToString

        public static string ToText(this NetworkType networkType)
        {
            switch (networkType)
            {
                case NetworkType.SinglePhase:
                    return AppResources.GlobalNetworkTypeSinglePhase;
                case NetworkType.ThreePhase:
                    return AppResources.GlobalNetworkTypeThreePhase;
                case NetworkType.ThreePhaseNeturalConductor:
                    return AppResources.GlobalNetworkTypeThreePhaseWithNeutral;
            }

            return string.Empty;
        }

        #endregion

        #region ToPoleNumber

        /// <summary>
        /// For example, ThreePhaseNeturalConductor gives 4. A result of 0 means the value matched
        /// none of the cases.
        /// </summary>
        public static int ToPoleNumber(this NetworkType networkType)
        {
            switch (networkType)
            {
                case NetworkType.SinglePhase:
                    return ConstantSinglePhasePoleNumber;
                case NetworkType.ThreePhase:
                    return ConstantThreePhasePoleNumber;
                case NetworkType.ThreePhaseNeturalConductor:
                    return ConstantThreePhaseNeutralPoleNumber;
            }

            return 0;
        }

        #endregion
    }
}
