/*
 * Writes navigation stack mode entries into an MvvmCross bundle. CheckForReplacementNavigation
 * reads them back through these shared key and value constants to decide whether a new view
 * replaces the last one at once or after its transition.
 */
using MvvmCross.ViewModels;

namespace RenroFen.Extensions
{
    public static class MvxBundleExtension
    {
        public const string ConstantKeyNavigationStackMode = "NavigationStackMode";
        public const string ConstantImmediatelyReplaceLastOne = "ImmediatelyReplaceLastOne";
        public const string ConstantDelayedReplaceLastOne = "DelayedReplaceLastOne";
        public const string ConstantKeyInversionNeeded = "IsTransitionCustomizationNeeded";
        public const string ConstantInversionNeededTrue = "True";

        public static void SetNavigationModeToImmediateReplacement(this IMvxBundle mvxBundle, bool isTransitionInversionNeeded)
        {
            // A null bundle is ignored, which leaves the navigation in its normal mode.
            if (mvxBundle is null)
            {
                return;
            }

            // The key is added and not overwritten, so each bundle should receive only one mode.
            mvxBundle.Data.Add(ConstantKeyNavigationStackMode, ConstantImmediatelyReplaceLastOne);
            // The inversion entry is written only when it is true, so a missing entry stands for
            // false.
            if (isTransitionInversionNeeded)
            {
                mvxBundle.Data.Add(ConstantKeyInversionNeeded, ConstantInversionNeededTrue);
            }
        }

        public static void SetNavigationModeToDelayedReplacement(this IMvxBundle mvxBundle)
        {
            if (mvxBundle is null)
            {
                return;
            }

            mvxBundle.Data.Add(ConstantKeyNavigationStackMode, ConstantDelayedReplaceLastOne);
        }
    }
}
