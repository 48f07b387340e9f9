/*
 * Document list item type with no members beyond ProductDocumentItemViewModel.
 */
namespace RenroFen.ViewModels.Items
{
    public class SeeAllDocumentsItemViewModel : ProductDocumentItemViewModel
    {
    }
}
