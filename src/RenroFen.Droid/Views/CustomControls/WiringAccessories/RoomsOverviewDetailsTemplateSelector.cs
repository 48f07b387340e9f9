/*
 * Maps each row view model of the rooms overview to a view type number, and each view type number
 * to a row layout. The adapter uses these two lookups to inflate rows and choose their holders.
 */
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using RenroFen.ViewModels.Items;

namespace RenroFen.Droid.Views.CustomControls.WiringAccessories
{
    public class RoomsOverviewDetailsTemplateSelector : IMvxTemplateSelector
    {
        /// <summary>
        /// Each view type number must stay unique and appear in both methods below, or its rows get
        /// no layout.
        /// </summary>
        public const int ConstantGenericSectionViewHolder = 1;
        public const int ConstantPlateViewHolder = 2;
        public const int ConstantGangViewHolder = 3;
        public const int ConstantGenericImageDetailsViewHolder = 4;
        public const int ConstantNonPlateViewHolder = 5;
        public const int ConstantGenericEmptyHeaderViewHolder = 6;

        public int ItemTemplateId { get; set; }

        public int GetItemLayoutId(int fromViewType)
        {
            switch (fromViewType)
            {
                case ConstantGenericEmptyHeaderViewHolder: return Resource.Layout.rowRoomsOverviewEmptyHeader;
                case ConstantGenericSectionViewHolder: return Resource.Layout.rowRoomsOverviewSectionHeader;
                case ConstantPlateViewHolder: return Resource.Layout.rowRoomsOverviewPlate;
                case ConstantGangViewHolder: return Resource.Layout.rowRoomsOverviewGang;
                case ConstantGenericImageDetailsViewHolder: return Resource.Layout.rowRoomsOverviewGenericImageDetails;
                case ConstantNonPlateViewHolder: return Resource.Layout.rowRoomsOverviewNonPlate;
            }

            // -1 matches no layout id, so the adapter creates no holder for that view type.
            return -1;
        }

        public int GetItemViewType(object forItemObject)
        {
            // The checks run in order and the first matching type wins.
            if (forItemObject is GenericEmptyHeaderItemViewModel) return ConstantGenericEmptyHeaderViewHolder;
            if (forItemObject is GenericSectionItemViewModel) return ConstantGenericSectionViewHolder;
            if (forItemObject is PlateItemViewModel) return ConstantPlateViewHolder;
            if (forItemObject is GangItemViewModel) return ConstantGangViewHolder;
            if (forItemObject is GenericImageDetailsItemViewModel) return ConstantGenericImageDetailsViewHolder;
            if (forItemObject is NonPlateItemViewModel) return ConstantNonPlateViewHolder;

            // Any other object falls back to the section header view type and is laid out as a
            // section header.
            return ConstantGenericSectionViewHolder;
        }
    }
}
