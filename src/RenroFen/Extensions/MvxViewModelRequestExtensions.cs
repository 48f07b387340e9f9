/*
 * Checks a view model request for either replacement mode. If one is present, it returns the
 * platform's current top view from the supplied callback so the caller can replace it. For delayed
 * mode it also flags a replacing view model to close the previous view model after the transition.
 * Otherwise it returns null.
 */
using System;
using MvvmCross.ViewModels;
using RenroFen.ViewModels;

namespace RenroFen.Extensions
{
    public static class MvxViewModelRequestExtensions
    {
        public static TReturn CheckForReplacementNavigation<TReturn>(this MvxViewModelRequest request, Func<TReturn> findPlatformSpecificTopView) where TReturn : class
        {
            string navigationStackMode = null;
            // When presentation values are null, the mode stays null and the method drops to the
            // default return.
            request.PresentationValues?.TryGetValue(MvxBundleExtension.ConstantKeyNavigationStackMode, out navigationStackMode);
            if (!string.IsNullOrWhiteSpace(navigationStackMode) &&
                (navigationStackMode == MvxBundleExtension.ConstantImmediatelyReplaceLastOne
                || navigationStackMode == MvxBundleExtension.ConstantDelayedReplaceLastOne))
            {
                var result = findPlatformSpecificTopView();

                if (navigationStackMode == MvxBundleExtension.ConstantDelayedReplaceLastOne)
                {
                    // Only an instance request exposes the view model. For any other request the
                    // flag cannot be set, but the top view is still returned.
                    if ((request as MvxViewModelInstanceRequest)?.ViewModelInstance is IReplacingViewModel replacingViewModel)
                    {
                        replacingViewModel.IsClosePreviousViewModelAfterTransitionNeeded = true;
                    }
                }

                return result;
            }

            // Default for this reference type is null, which signals ordinary navigation with
            // nothing to replace.
            return default;
        }
    }
}
