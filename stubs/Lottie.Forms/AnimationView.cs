// Stand-in for Lottie.Forms (not served here): AnimationView holds its animation file, play settings and progress; nothing is drawn.
using Xamarin.Forms;

namespace Lottie.Forms
{
    public enum RepeatMode
    {
        Restart,
        Reverse,
        Infinite
    }

    public class AnimationView : View
    {
        /// <summary>The animation's JSON file name.</summary>
        public static readonly BindableProperty AnimationProperty = BindableProperty.Create(nameof(Animation), typeof(string), typeof(AnimationView));

        public static readonly BindableProperty AutoPlayProperty = BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(AnimationView), true);

        public static readonly BindableProperty RepeatModeProperty = BindableProperty.Create(nameof(RepeatMode), typeof(RepeatMode), typeof(AnimationView), RepeatMode.Restart);

        public static readonly BindableProperty ProgressProperty = BindableProperty.Create(nameof(Progress), typeof(float), typeof(AnimationView), 0f);

        public string Animation
        {
            get => (string)GetValue(AnimationProperty);
            set => SetValue(AnimationProperty, value);
        }

        public bool AutoPlay
        {
            get => (bool)GetValue(AutoPlayProperty);
            set => SetValue(AutoPlayProperty, value);
        }

        public RepeatMode RepeatMode
        {
            get => (RepeatMode)GetValue(RepeatModeProperty);
            set => SetValue(RepeatModeProperty, value);
        }

        public float Progress
        {
            get => (float)GetValue(ProgressProperty);
            set => SetValue(ProgressProperty, value);
        }

        /// <summary>Whether the animation is playing: set by PlayAnimation, cleared by StopAnimation.</summary>
        public bool IsAnimating { get; private set; }

        /// <summary>
        /// This stub only sets IsAnimating, and no frame runs, whereas Lottie.Forms starts playing
        /// the animation.
        /// </summary>
        public void PlayAnimation() => IsAnimating = true;

        public void StopAnimation() => IsAnimating = false;
    }
}
