/*
 * Recycler adapter for the trunking grid. For the trunking rectangle template it inflates a cell,
 * sizes it from the screen, and wraps it in a HouseholdTrunkingRectangleItemViewHolder. Cell width
 * is the shorter screen side minus 60 dp, split evenly over LayoutColumnCount, and cell height is
 * fixed at 45 dp. For example, a 1080 × 1920 screen at density 3 with 4 columns gives (1080 − 180)
 * / 4 = 225 px wide and 135 px tall. Any other view type returns null.
 */
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using RenroFen.Forms.CustomControls;
using AndroidX.RecyclerView.Widget;
using Android.Views;

namespace RenroFen.Droid.Renderers
{
    public class TrunkingRecycleViewAdapter : MvxRecyclerAdapter
    {
        private readonly TrunkingGridView _trunkingGridView;

        public TrunkingRecycleViewAdapter(IMvxAndroidBindingContext bindingContext, TrunkingGridView trunkingGridView) : base(bindingContext)
        {
            _trunkingGridView = trunkingGridView;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets its own binding context but shares the renderer's inflater holder.
            var context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            var itemView = InflateViewForHolder(parent, viewType, context);

            if (viewType == Resource.Layout.item_trunking_rectangle_layout)
            {
                var density = parent.Context.Resources.DisplayMetrics.Density;
                var width = ((parent.Context.Resources.DisplayMetrics.WidthPixels < parent.Context.Resources.DisplayMetrics.HeightPixels
                             ? parent.Context.Resources.DisplayMetrics.WidthPixels
                             : parent.Context.Resources.DisplayMetrics.HeightPixels) - (int)(60 * density)) / _trunkingGridView.LayoutColumnCount;
                itemView.LayoutParameters = new ViewGroup.LayoutParams(width, (int)(45 * density));
                return new HouseholdTrunkingRectangleItemViewHolder(itemView, context, _trunkingGridView);
            }
            return null;
        }
    }
}
