/*
 * Holds the view models to skip during a multi-step back navigation, plus an Android back limit
 * view type.
 */
using MvvmCross.ViewModels;

namespace RenroFen.Parameters
{
    public class MultipleBackStepsInformation
    {
        /// <summary>
        /// The copy is shallow: it shares the same SkippedViewModels array, so changing an element
        /// of that array affects both objects.
        /// </summary>
        public MultipleBackStepsInformation Clone()
        {
            return new MultipleBackStepsInformation
            {
                AndroidBackLimitViewType = AndroidBackLimitViewType,
                SkippedViewModels = SkippedViewModels
            };
        }

        public MvxNavigationViewModel[] SkippedViewModels { get; set; }

        public System.Type AndroidBackLimitViewType { get; set; }
    }
}
