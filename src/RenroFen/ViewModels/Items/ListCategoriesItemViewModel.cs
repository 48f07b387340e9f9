/*
 * List item for categories that adds nothing to its generic base.
 */
namespace RenroFen.ViewModels.Items
{
    public class ListCategoriesItemViewModel : GenericListItemViewModel
    {
        public ListCategoriesItemViewModel() { }
    }
}
