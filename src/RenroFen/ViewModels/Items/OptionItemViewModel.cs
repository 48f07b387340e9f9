/*
 * Holds a title and a description for one option; both notify bound views through SetProperty when
 * changed. Unlike its sibling items, it derives from MvxViewModel rather than
 * MvxNotifyPropertyChanged.
 */
namespace RenroFen.ViewModels.Items
{
    using MvvmCross.ViewModels;

    public class OptionItemViewModel : MvxViewModel
    {
        private string _description;
        private string _title;

        public string Title
        {
            get => _title;

            set => SetProperty(ref _title, value);
        }
        public string Description
        {
            get => _description;

            set => SetProperty(ref _description, value);
        }
    }
}
