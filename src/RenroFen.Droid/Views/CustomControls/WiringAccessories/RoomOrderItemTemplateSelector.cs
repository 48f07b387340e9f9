/*
 * Maps each row view model to a view type number and each number to a layout.
 * RoomOrderRecyclerAdapter reads these layout ids to choose the view holder class.
 */
using Android.Views;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using RenroFen.ViewModels.Items;

namespace RenroFen.Droid.Views.CustomControls.WiringAccessories
{
    public class RoomOrderItemTemplateSelector : IMvxTemplateSelector
    {
        public const int ConstantGenericSectionViewHolder = 1;
        public const int ConstantRoomOrderViewHolder = 2;
        public const int ConstantNoRoomItemLabelViewHolder = 3;

        public int ItemTemplateId { get; set; }

        public int GetItemLayoutId(int fromViewType)
        {
            switch (fromViewType)
            {
                case ConstantNoRoomItemLabelViewHolder:
                    // For example, a GenericLabelItemViewModel gets view type 3, and type 3 gets
                    // viewholder_label.
                    return Resource.Layout.viewholder_label;
                case ConstantRoomOrderViewHolder:
                    return Resource.Layout.viewholder_simple_list;
                case ConstantGenericSectionViewHolder:
                    return Resource.Layout.viewholder_generic_section;
                default:
                    // An unknown view type gives -1, so the adapter's switch falls to its default
                    // case and returns null.
                    return -1;
            }
        }

        public int GetItemViewType(object forItemObject)
        {
            if (forItemObject is GenericLabelItemViewModel)
            {
                return ConstantNoRoomItemLabelViewHolder;
            }
            else if (forItemObject is RoomOrderItemViewModel)
            {
                return ConstantRoomOrderViewHolder;
            }
            else if (forItemObject is GenericSectionItemViewModel)
            {
                return ConstantGenericSectionViewHolder;
            }
            else
            {
                // Any item that is not one of the three known types gets the section layout, so
                // every item maps to a layout.
                return ConstantGenericSectionViewHolder;
            }
        }
    }
}
