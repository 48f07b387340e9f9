/*
 * Presentation hint for going back several screens. It lists the view models to skip and gives
 * per-platform stopping points: a view type for Android, and a view model type and an animation
 * flag for iOS.
 */
using System;
using MvvmCross.ViewModels;

namespace RenroFen.Hints
{
    public class MultipleBackStepsPresentationHint : MvxPresentationHint
    {
        public MvxViewModel[] SkippedViewModels { get; set; }

        public Type AndroidBackLimitViewType { get; set; }

        public Type IosBackLimitViewModelType { get; set; }

        public bool IosBackNavigationIsAnimated { get; set; }
    }
}
