namespace RenroFen.ViewModels.Items
{
    using MvvmCross.ViewModels;

    /// <summary>
    /// View model for the add product button in the project products list.
    /// </summary>
    public class ProjectProductListManuallyAddedButtonItemViewModel : MvxNotifyPropertyChanged
    {
    }
}
