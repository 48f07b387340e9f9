using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    /// <summary>
    /// This class is used to represent an item of the screen "StartNewSshemaPage".
    /// </summary>
    public class StartNewProjectItemViewModel : MvxNotifyPropertyChanged
    {
    }
}
