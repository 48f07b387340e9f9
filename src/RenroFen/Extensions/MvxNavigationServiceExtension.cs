/*
 * Shortcuts over MvvmCross navigation. Each replacement call creates a fresh bundle, marks it for
 * immediate or delayed replacement through MvxBundleExtension, and passes it as the presentation
 * bundle; the receiving side reads the mode back through CheckForReplacementNavigation. The picker
 * shortcuts open a flat or grouped list picker screen and return its ListPickerResult.
 */
using System.Threading.Tasks;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.ViewModels;
using RenroFen.ViewModels.Options;

namespace RenroFen.Extensions
{
    public static class MvxNavigationServiceExtension
    {
        /// <summary>
        /// Only the immediate variants can ask for transition inversion; the delayed variants never
        /// set that entry.
        /// </summary>
        public static Task ReplaceImmediatelyAsync<TViewModel>(this IMvxNavigationService navigationService, bool isTransitionInversionNeeded = false) where TViewModel : IMvxViewModel
        {
            var mvxBundle = new MvxBundle();
            mvxBundle.SetNavigationModeToImmediateReplacement(isTransitionInversionNeeded);
            return navigationService.Navigate<TViewModel>(mvxBundle);
        }

        public static Task ReplaceImmediatelyAsync<TViewModel, TParameter> (this IMvxNavigationService navigationService, TParameter param, bool isTransitionInversionNeeded = false) where TViewModel : IMvxViewModel<TParameter>
        {
            var mvxBundle = new MvxBundle();
            mvxBundle.SetNavigationModeToImmediateReplacement(isTransitionInversionNeeded);
            return navigationService.Navigate<TViewModel, TParameter>(param, mvxBundle);
        }

        /// <summary>
        /// This overload navigates to the view model as one that returns an EmptyResult, so the
        /// returned task waits for that result when the target closes, and not just for the target
        /// to be shown.
        /// </summary>
        public static Task ReplaceDelayedAsync<TViewModel>(this IMvxNavigationService navigationService) where TViewModel : IMvxViewModelResult<EmptyResult>, IMvxViewModel
        {
            var mvxBundle = new MvxBundle();
            mvxBundle.SetNavigationModeToDelayedReplacement();
            return navigationService.Navigate<TViewModel, EmptyResult>(mvxBundle);
        }

        /// <summary>
        /// This overload navigates with a parameter and no result, so its task does not wait for
        /// the target to close.
        /// </summary>
        public static Task ReplaceDelayedAsync<TViewModel, TParameter> (this IMvxNavigationService navigationService, TParameter param) where TViewModel : IMvxViewModel<TParameter>
        {
            var mvxBundle = new MvxBundle();
            mvxBundle.SetNavigationModeToDelayedReplacement();
            return navigationService.Navigate<TViewModel, TParameter>(param, mvxBundle);
        }

        /// <summary>
        /// The picker result is delivered when the picker view model closes.
        /// </summary>
        public static Task<ListPickerResult> SelectFromAsync(this IMvxNavigationService navigationService, ListPickerParameter listPickerParameter) => navigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(listPickerParameter);

        public static Task<ListPickerResult> SelectFromGroupedListAsync(this IMvxNavigationService navigationService, GroupedListPickerParameter groupedListPickerParameter) => navigationService.Navigate<GroupedListPickerViewModel, GroupedListPickerParameter, ListPickerResult>(groupedListPickerParameter);
    }
}
