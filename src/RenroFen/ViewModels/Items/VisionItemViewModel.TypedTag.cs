/*
 * Adds a strongly typed Tag, with change notification, to VisionItemViewModel.
 */
namespace RenroFen.ViewModels.Items
{
    public class VisionItemViewModel<T> : VisionItemViewModel
    {
        private T _tag;

        public T Tag
        {
            get => _tag;
            set => SetProperty(ref _tag, value);
        }
    }
}
