/*
 * Supplies the rail's cells. Each view type is inflated with a fresh binding context and wrapped
 * in a RailProductViewHolder tied to the rail control. Collection-change notifications are dropped
 * once the adapter's Java peer is gone.
 */
using System.Collections.Specialized;
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Java.Lang;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using RenroFen.Forms.CustomControls;

namespace RenroFen.Droid.Renderers.RailView
{
    public class RailRecyclerViewAdapter : MvxRecyclerAdapter
    {
        private readonly RenroFen.Forms.CustomControls.RailView _railView;

        public RailRecyclerViewAdapter(IMvxAndroidBindingContext bindingContext, RenroFen.Forms.CustomControls.RailView railView)
            : base(bindingContext)
        {
            _railView = railView;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets its own binding context, which shares the parent context's inflater
            // holder.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            var itemView = InflateViewForHolder(parent, viewType, bindingContext);

            if (ItemTemplateSelector.GetItemLayoutId(viewType) == Resource.Layout.cell_rail_product)
            {
                return new RailProductViewHolder(itemView, bindingContext, _railView);
            }

            return null;
        }

        /// <summary>
        /// On Java finalization, the bindings and data context are cleared before the base
        /// finalizer runs.
        /// </summary>
        protected override void JavaFinalize()
        {
            BindingContext?.ClearAllBindings();
            BindingContext.DataContext = null;

            base.JavaFinalize();
        }

        public override void NotifyDataSetChanged(NotifyCollectionChangedEventArgs e)
        {
            // A zero Handle means the Java peer is gone, so the change is dropped rather than sent
            // to it.
            if (Handle == System.IntPtr.Zero)
            {
                return;
            }

            base.NotifyDataSetChanged(e);
        }

        public override bool OnFailedToRecycleView(Object holder)
        {
            // Returning true tells RecyclerView to recycle the holder even when its view still has
            // transient state.
            return true;
        }

        protected override void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (Handle == System.IntPtr.Zero)
            {
                return;
            }

            base.OnItemsSourceCollectionChanged(sender, e);
        }
    }
}
