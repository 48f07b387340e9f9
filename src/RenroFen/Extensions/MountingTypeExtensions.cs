/*
 * Turns a mounting type into its localized name, surface or flush.
 */
using DataLayer.Portable.Catalog;
using Message.Portable.Resources;

namespace RenroFen.Extensions
{
    public static class MountingTypeExtensions
    {
        #region ToString

        public static string ToText(this MountingType mountingType)
        {
            switch (mountingType)
            {
                case MountingType.Surface:
                    return AppResources.MountingTypeSurface;

                case MountingType.Flush:
                    return AppResources.MountingTypeFlush;
            }

            // Any other value leaves the switch without a match and gets an empty string.
            return string.Empty;
        }

        #endregion
  }
}
