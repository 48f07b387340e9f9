// Stand-in for Lottie for Android (Android is not on this machine): an animation view that keeps the
// animation it was given and whether it plays; nothing is drawn.
using Android.Content;
using Android.Util;

namespace Com.Airbnb.Lottie
{
	public class LottieAnimationView : global::Android.Widget.ImageView
	{
		public LottieAnimationView(Context context) : base(context) { }
		public LottieAnimationView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public string AnimationName { get; private set; }
		public bool IsLooping { get; private set; }
		public bool IsAnimating { get; private set; }

		public void SetAnimation(string assetName) => AnimationName = assetName;
		public void Loop(bool loop) => IsLooping = loop;
		public void PlayAnimation() => IsAnimating = true;
	}
}
