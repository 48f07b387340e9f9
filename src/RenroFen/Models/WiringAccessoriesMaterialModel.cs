/*
 * Describes a selectable material with an id, order, name, file and preview paths, and an obsolete
 * flag. Only IsSelected raises change notifications, so setting the other properties does not
 * update bound views.
 */
using MvvmCross.ViewModels;

namespace RenroFen.Models
{
    public class WiringAccessoriesMaterialModel: MvxNotifyPropertyChanged
    {
        private bool _isSelected;

        public int Id { get; set; }
        public int Order { get; set; }
        public string Name { get; set; }
        public string FilePath { get; set; }
        public string PreviewFilePath { get; set; }
        public bool IsObsolete { get; set; }
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }
    }
}
