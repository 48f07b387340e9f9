/*
 * Selectable plate item type that adds nothing to SelectablePlateItemViewModel.
 */
namespace RenroFen.ViewModels.Items
{
    public class SelectableNewSinglePlateItemViewModel : SelectablePlateItemViewModel
    {
    }
}
