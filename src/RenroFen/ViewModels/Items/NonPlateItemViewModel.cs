/*
 * Represents one non-plate entry with a label, an image and the Guid of its mechanism association,
 * and passes a tap on to its owner. GoToMechanismOptionCommand, created in the constructor, runs
 * DoGoToMechanismOptionCommand. That method hands this item to OnGoToMechanismOptionsCommand, so
 * the owner must set that command for the tap to have any effect.
 */
namespace RenroFen.ViewModels.Items
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Message.Portable.Resources;
    using MvvmCross.Commands;
    using MvvmCross.ViewModels;

    public class NonPlateItemViewModel : MvxNotifyPropertyChanged
    {
        private string _label;
        private string _imageFilePath;
        private Guid _idWiringAccessoriesItemMechanismAssociation;

        public NonPlateItemViewModel()
        {
            GoToMechanismOptionCommand = new MvxAsyncCommand(DoGoToMechanismOptionCommand);
        }

        public string Label
        {
            get => _label;

            set => SetProperty(ref _label, value);
        }

        public string ImageFilePath
        {
            get => _imageFilePath;

            set => SetProperty(ref _imageFilePath, value);
        }

        public Guid IdWiringAccessoriesItemMechanismAssociation
        {
            get => _idWiringAccessoriesItemMechanismAssociation;

            set => SetProperty(ref _idWiringAccessoriesItemMechanismAssociation, value);
        }

        public ICommand GoToMechanismOptionCommand { get; set; }

        public MvxAsyncCommand<NonPlateItemViewModel> OnGoToMechanismOptionsCommand { get; set; }

        // Commands
        private async Task DoGoToMechanismOptionCommand()
        {
            // When no handler is set, this awaits an already completed task, so the command
            // finishes at once instead of failing on null.
            await (OnGoToMechanismOptionsCommand?.ExecuteAsync(this) ?? Task.CompletedTask);
        }
    }
}
