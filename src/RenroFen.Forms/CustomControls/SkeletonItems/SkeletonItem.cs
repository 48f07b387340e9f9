/*
 * Shows a BoxView placeholder that can blink. Setting IsBlinking to true starts an endless fade
 * loop under a fixed animation name. Setting it to false aborts that animation by the same name.
 */
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls.SkeletonItems
{
    public class SkeletonItem : BoxView
    {
        private const string ConstantBlinkingAnimationName = "blinkingAnimation";

        /// <summary>
        /// The callback sits in the propertyChanging slot, so it runs before the new value is
        /// stored and reads the incoming value from newValue.
        /// </summary>
        public static readonly BindableProperty IsBlinkingProperty = BindableProperty.Create("IsBlinking", typeof(bool), typeof(SkeletonItem), false, BindingMode.TwoWay, null, null, HandleIsBlinkingPropertyChanging);

        public bool IsBlinking
        {
            get => (bool)GetValue(IsBlinkingProperty);
            set => SetValue(IsBlinkingProperty, value);
        }

        public SkeletonItem()
        {
        }

        private static void HandleIsBlinkingPropertyChanging(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SkeletonItem && newValue is bool && (bool)newValue)
            {
                var skeletonItem = (SkeletonItem)bindable;
                var blinkingAnimation = new Animation();
                blinkingAnimation.Add(0, 0.5, new Animation(f => skeletonItem.FadeTo(0.2, 250), 0, 1));
                blinkingAnimation.Add(0.5, 1, new Animation(f => skeletonItem.FadeTo(1, 250), 0, 1));
                // Runs a 1600 ms cycle at 16 ms ticks: the first half starts a fade toward opacity
                // 0.2 and the second half starts one back toward 1. The repeat delegate always
                // returns true, so the cycle loops until AbortAnimation cancels it by name.
                blinkingAnimation.Commit(skeletonItem, ConstantBlinkingAnimationName, 16, 1600, null, null, () => true);
            }
            else if (bindable is SkeletonItem && newValue is bool && !(bool)newValue)
            {
                ((SkeletonItem)bindable).AbortAnimation(ConstantBlinkingAnimationName);
            }
        }
    }
}
