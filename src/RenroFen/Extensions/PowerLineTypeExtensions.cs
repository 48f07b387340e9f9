/*
 * Turns a power line type into its localized name, overhead or underground.
 */
using DataLayer.Portable.Catalog;
using Message.Portable.Resources;

namespace RenroFen.Extensions
{
    public static class PowerLineTypeExtensions
    {
        #region ToString

        public static string ToText(this PowerLineType powerLineType)
        {
            switch (powerLineType)
            {
                case PowerLineType.Overhead:
                    return AppResources.GlobalPowerLineTypeOverhead;

                case PowerLineType.Underground:
                    return AppResources.GlobalPowerLineTypeUnderground;
            }

            // Values other than overhead and underground get an empty string.
            return string.Empty;
        }

        #endregion
  }
}
