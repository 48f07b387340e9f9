/*
 * Section header item with a right-side button command and a bindable HasItems flag.
 */
using System.Windows.Input;

namespace RenroFen.ViewModels.Items
{
    public class SectionWithButtonItemViewModel : GenericSectionItemViewModel
    {
        private bool _hasItems;
        public bool HasItems
        {
            get => _hasItems;
            set => SetProperty(ref _hasItems, value);
        }

        public ICommand RightSideButtonCommand { get; set; }
    }
}
