/*
 * Maps the two handled power network types to display text from the application resources and to
 * pole counts, and any other value falls back to an empty string or zero. The pole count also
 * gives the number of protected poles in the main incoming device, which switches to a fixed count
 * when the neutral is excluded.
 */
using DataLayer.Portable.Catalog;
using Message.Portable.Resources;

namespace RenroFen.Extensions
{
    public static class PowerNetworkTypeExtensions
    {
        private const int ConstantSinglePhasePoleNumber = 2;
        /// <summary>
        /// Used only when the neutral is excluded, whatever the network type.
        /// </summary>
        private const int ConstantRotarySwitchProtectedPoleNumber = 3;
        private const int ConstantThreePhaseNeutralPoleNumber = 4;

        #region ToString

        public static string ToText(this PowerNetworkType powerNetworkType)
        {
            switch (powerNetworkType)
            {
                case PowerNetworkType.SinglePhase:
                    return AppResources.GlobalSinglePhase;

                case PowerNetworkType.ThreePhaseWithNeutral:
                    return AppResources.GlobalThreePhaseWithNeutral;
            }

            // Any network type other than the two handled cases gives an empty string rather than
            // an exception.
            return string.Empty;
        }

        #endregion

        #region ToShortText

        public static string ToShortText(this PowerNetworkType powerNetworkType)
        {
            switch (powerNetworkType)
            {
                case PowerNetworkType.SinglePhase:
                    return AppResources.PowerNetwork1PN;

                case PowerNetworkType.ThreePhaseWithNeutral:
                    return AppResources.PowerNetwork3PN;
            }

            // Unhandled network types give an empty short label, as in ToText.
            return string.Empty;
        }

        #endregion

        #region ToPoleNumber

        /// <summary>
        /// Single phase 2, three phase with neutral 4, otherwise 0.
        /// </summary>
        public static int NumberOfPoles(this PowerNetworkType networkType)
        {
            switch (networkType)
            {
                case PowerNetworkType.SinglePhase:
                    return ConstantSinglePhasePoleNumber;

                case PowerNetworkType.ThreePhaseWithNeutral:
                    return ConstantThreePhaseNeutralPoleNumber;
            }

            return 0;
        }

        #endregion

        /// <summary>
        /// With excludeNeutral false this returns the network's pole count: 2 for single phase, 4
        /// for three phase with neutral, otherwise 0. With excludeNeutral true it returns 3 for
        /// every network type, including single phase, because the network type is not consulted.
        /// </summary>
        public static int NumberOfProtectedPolesInMainIncomingDevice(this PowerNetworkType networkType, bool excludeNeutral = false)
        {
            if (!excludeNeutral)
            {
                return networkType.NumberOfPoles();
            }

            return ConstantRotarySwitchProtectedPoleNumber;
        }
  }
}
