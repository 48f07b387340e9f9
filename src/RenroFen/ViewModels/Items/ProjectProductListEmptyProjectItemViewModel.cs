namespace RenroFen.ViewModels.Items
{
    using MvvmCross.ViewModels;

    /// <summary>
    /// View model for project placeholder in the project products view.
    /// </summary>
    public class ProjectProductListEmptyProjectItemViewModel : MvxNotifyPropertyChanged
    {
    }
}
