/*
 * List item for last-viewed entries that adds nothing to its generic base.
 */
namespace RenroFen.ViewModels.Items
{
    public class ListLastViewedItemViewModel : GenericListItemViewModel
    {
        public ListLastViewedItemViewModel() { }
    }
}
