/*
 * Empty bindable type for a see-all-projects list entry.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
	public class SeeAllProjectsItemViewModel : MvxNotifyPropertyChanged
    { 
    }
}
