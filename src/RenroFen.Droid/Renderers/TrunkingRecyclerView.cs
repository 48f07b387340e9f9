/*
 * MvvmCross recycler view that always builds its adapter as a TrunkingRecycleViewAdapter from the
 * given binding context and grid view, using default style attribute 0.
 */
using Android.Content;
using Android.Util;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using RenroFen.Forms.CustomControls;

namespace RenroFen.Droid.Renderers
{
    public class TrunkingRecyclerView : MvxRecyclerView
    {
        public TrunkingRecyclerView(Context context, IAttributeSet attrs, MvxAndroidBindingContext bindingContext, TrunkingGridView trunkingGridView) : base(context, attrs, 0, new TrunkingRecycleViewAdapter(bindingContext, trunkingGridView))
        {
        }
    }
}
