/*
 * Creates and binds the rows of the rooms overview details list. OnCreateViewHolder turns a view
 * type into a layout id through the template selector, inflates that layout and picks the matching
 * holder class, giving each holder its own binding context. OnBindViewHolder lets the base adapter
 * assign the item first. It then sizes empty header rows from the two pixel heights passed to the
 * constructor.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using RenroFen.Forms.CustomControls.WiringAccessories;
using RenroFen.ViewModels.Items;

namespace RenroFen.Droid.Views.CustomControls.WiringAccessories
{
    public class RoomsOverviewDetailsRecyclerAdapter : MvxRecyclerAdapter
    {
        private readonly RoomsOverviewDetailsView _roomsOverviewDetailsView;
        private readonly double _genericEmptyHeaderHeightInPixels;
        /// <summary>
        /// Height for empty header rows flagged IsExtraSpace; both heights are truncated to int
        /// when they are applied.
        /// </summary>
        private readonly double _extraEmptySpaceHeightInPixels;

        public RoomsOverviewDetailsRecyclerAdapter(IMvxAndroidBindingContext bindingContext,
            RoomsOverviewDetailsView roomsOverviewDetailsView,
            double genericEmptyHeaderHeightInPixels,
            double extraEmptySpaceHeightInPixels)
                : base(bindingContext)
        {
            _roomsOverviewDetailsView = roomsOverviewDetailsView;
            _genericEmptyHeaderHeightInPixels = genericEmptyHeaderHeightInPixels;
            _extraEmptySpaceHeightInPixels = extraEmptySpaceHeightInPixels;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets a new binding context built from the parent's Android context and
            // the adapter's shared layout inflater holder.
            var mvxBindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

            var itemView = InflateViewForHolder(parent, viewType, mvxBindingContext);

            switch (ItemTemplateSelector.GetItemLayoutId(viewType))
            {
                // These cases must match the layout ids the template selector maps view types to;
                // any other id yields a null holder.
                case Resource.Layout.rowRoomsOverviewEmptyHeader:
                    return new GenericEmptyHeaderViewHolder(itemView, mvxBindingContext);
                case Resource.Layout.rowRoomsOverviewSectionHeader:
                    return new GenericSectionViewHolder(itemView, mvxBindingContext);
                case Resource.Layout.rowRoomsOverviewPlate:
                    return new PlateViewHolder(itemView, mvxBindingContext);
                case Resource.Layout.rowRoomsOverviewGang:
                    return new GangViewHolder(itemView, mvxBindingContext);
                case Resource.Layout.rowRoomsOverviewGenericImageDetails:
                    // Only the image details rows receive the adapter's ItemClick command.
                    return new GenericImageDetailsViewHolder(itemView, mvxBindingContext) { ItemClick = ItemClick };
                case Resource.Layout.rowRoomsOverviewNonPlate:
                    return new NonPlateViewHolder(itemView, mvxBindingContext);
            }
            return null;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The base call comes first because it assigns the holder's DataContext for this
            // position, and the check below reads that DataContext.
            base.OnBindViewHolder(holder, position);

            // Example: a header with IsExtraSpace true and an extra height of 60.75 px gets 60 px,
            // while other header rows get the generic height, truncated the same way.
            if (holder is GenericEmptyHeaderViewHolder emptyHeaderViewHolder && emptyHeaderViewHolder.DataContext is GenericEmptyHeaderItemViewModel emptyHeaderViewModel)
            {
                // Empty header rows share one layout, so their height is set on every bind from
                // the view model flag. Both values are in pixels.
                holder.ItemView.LayoutParameters.Height = emptyHeaderViewModel.IsExtraSpace ? (int)_extraEmptySpaceHeightInPixels : (int)_genericEmptyHeaderHeightInPixels;                
            }
        }
    }
}
