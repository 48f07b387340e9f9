namespace RenroFen.ViewModels.Items
{
    using MvvmCross.ViewModels;

    /// <summary>
    /// View model for manually added products placeholder in the project products view.
    /// </summary>
    public class ProjectProductListEmptyManuallyAddedItemViewModel : MvxNotifyPropertyChanged
    {
    }
}
