/*
 * Contract for one wizard's logic tied to a WizardViewModel: title, observable items, navigation
 * flags, and async next, previous and terminate steps with bool results.
 */
using MvvmCross.ViewModels;
using RenroFen.ViewModels.Projects;
using System.Threading.Tasks;

namespace RenroFen.Logic
{
    public interface IWizardLogic
    {
        string Title { get; }

        MvxObservableCollection<MvxNotifyPropertyChanged> Items { get; }

        bool CanGoNext { get; }

        bool CanGoPrevious { get; }

        bool CanTerminate { get; }

        WizardViewModel ParentViewModel { get; set; }

        Task<bool> GoNextAsync();

        Task<bool> GoPreviousAsync();

        Task InitializeAsync();

        void SelectionChanged(MvxNotifyPropertyChanged selectedItem);

        Task<bool> TerminateAsync();
    }
}
