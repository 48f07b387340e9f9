/*
 * A RecyclerView adapter that creates a view holder for each view type. It asks the template
 * selector for the layout id and picks NoRoomItemLabelViewHolder, RoomOrderViewHolder or
 * BuildingLevelViewHolder from it. Each holder gets the adapter's ItemClick.
 */
using Android.Views;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using AndroidX.RecyclerView.Widget;

namespace RenroFen.Droid.Views.CustomControls.WiringAccessories
{
    /// <summary>
    /// Adapter that maps each view type to its layout id and picks the view holder by layout.
    /// </summary>
    public class RoomOrderRecyclerAdapter : MvxRecyclerAdapter
    {
        public RoomOrderRecyclerAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {

        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets its own binding context with no data context yet. The row's view
            // model is set as its data context when the holder is bound.
            var context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder, null);

            var itemView = InflateViewForHolder(parent, viewType, context);

            // The switch uses the same layout id that InflateViewForHolder inflated for this view
            // type, so the holder class matches the inflated layout.
            switch (ItemTemplateSelector.GetItemLayoutId(viewType))
            {
                case Resource.Layout.viewholder_label:
                    return new NoRoomItemLabelViewHolder(itemView, context) { ItemClick = ItemClick };
                case Resource.Layout.viewholder_simple_list:
                    return new RoomOrderViewHolder(itemView, context) { ItemClick = ItemClick };
                case Resource.Layout.viewholder_generic_section:
                    return new BuildingLevelViewHolder(itemView, context) { ItemClick = ItemClick };
                default:
                    return null;
            }
        }
    }
}
