/*
 * A recycler view built with a RoomOrderRecyclerAdapter and a RoomOrderItemTemplateSelector, so
 * its rows are inflated and typed by room order item kind.
 */
using Android.Content;
using Android.Util;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using RenroFen.Forms.CustomControls.WiringAccessories;

namespace RenroFen.Droid.Views.CustomControls.WiringAccessories
{
    public class RoomOrderRecyclerView : MvxRecyclerView
    {
        public RoomOrderRecyclerView(Context context, IAttributeSet attrs, MvxAndroidBindingContext bindingContext, RoomsListView roomsListView) : base(context, attrs, 0, new RoomOrderRecyclerAdapter(bindingContext))
        {
            // The selector is set after the base constructor has attached the adapter. The adapter
            // consults it when it creates view holders.
            ItemTemplateSelector = new RoomOrderItemTemplateSelector();
        }
    }
}
