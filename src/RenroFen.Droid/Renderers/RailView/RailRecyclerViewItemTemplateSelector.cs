/*
 * Maps every item to view type 1 and type 1 to the cell_rail_product layout, so the rail has a
 * single cell kind. Any other view type yields -1.
 */
using MvvmCross.DroidX.RecyclerView.ItemTemplates;

namespace RenroFen.Droid.Renderers.RailView
{
    public class RailRecyclerViewItemTemplateSelector : IMvxTemplateSelector
    {
        public const int ConstantProductViewHolder = 1;

        public int ItemTemplateId { get; set; }

        public int GetItemLayoutId(int fromViewType)
        {
            if (fromViewType == ConstantProductViewHolder) //ProductViewHolder
            {
                return Resource.Layout.cell_rail_product;
            }

            return -1;
        }

        public int GetItemViewType(object forItemObject)
        {
            return ConstantProductViewHolder;
        }
    }
}
