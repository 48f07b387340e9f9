/*
 * Smooth scroller that centres the target item in the RecyclerView and moves 16 times slower than
 * the default.
 */
using Android.Content;
using Android.Util;
using AndroidX.RecyclerView.Widget;

namespace RenroFen.Droid.Views.Helpers
{
    public class CenterSmoothScroller : LinearSmoothScroller
    {
        private const int ConstantSpeedFactor = 16;

        public CenterSmoothScroller(Context context) : base(context)
        {
        }

        public override int CalculateDtToFit(int viewStart, int viewEnd, int boxStart, int boxEnd, int snapPreference)
        {
            // Returns the box centre minus the view centre and ignores snapPreference: a box of
            // 0–1000 and a view of 800–1000 give 500 − 900 = −400.
            return boxStart + (boxEnd - boxStart) / 2 - (viewStart + (viewEnd - viewStart) / 2);
        }

        protected override float CalculateSpeedPerPixel(DisplayMetrics displayMetrics)
        {
            return base.CalculateSpeedPerPixel(displayMetrics) * ConstantSpeedFactor;
        }
    }
}
