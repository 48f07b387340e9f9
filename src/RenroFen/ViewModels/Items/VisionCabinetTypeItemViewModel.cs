/*
 * Holds one cabinet type choice: id, image, label and solution count, plus a display Name built
 * from them.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class VisionCabinetTypeItemViewModel : MvxNotifyPropertyChanged
    {
        public VisionCabinetTypeItemViewModel()
        {
        }

        private int _enclosureModelId;

        public int Id
        {
            get => _enclosureModelId;
            set => SetProperty(ref _enclosureModelId, value);
        }

        private string _imageSource;

        public string ImageSource
        {
            get => _imageSource;
            set => SetProperty(ref _imageSource, value);
        }

        private string _label;

        public string Label
        {
            get => _label;
            set
            {
                SetProperty(ref _label, value);
                // Name is computed from Label and SolutionsCount, so both setters raise its
                // change; Label "Wall" with SolutionsCount 3 gives "Wall (3)".
                RaisePropertyChanged(() => Name);
            }
        }

        private int _solutionsCount;

        public int SolutionsCount
        {
            get => _solutionsCount;
            set
            {
                SetProperty(ref _solutionsCount, value);
                RaisePropertyChanged(() => Name);
            }
        }

        public string Name => $"{Label} ({SolutionsCount})";
    }
}
