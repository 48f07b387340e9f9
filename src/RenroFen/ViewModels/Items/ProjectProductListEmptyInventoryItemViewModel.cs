namespace RenroFen.ViewModels.Items
{
    using MvvmCross.ViewModels;

    /// <summary>
    /// View model for inventory placeholder in the project products view.
    /// </summary>
    public class ProjectProductListEmptyInventoryItemViewModel : MvxNotifyPropertyChanged
    {
    }
}
