/*
 * Row in a reorderable room list. Label and IsDragging notify bindings, while Room and the drag
 * commands are plain properties set by the list owner. The start and change commands receive the
 * row wrapped in DragItemViewModel; the async end command takes no parameter.
 */
using DataLayer.Portable.Installation;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class RoomOrderItemViewModel : MvxNotifyPropertyChanged
    {
        private string _label;
        private bool _isDragging;

        public string Label
        {
            get => _label;
            set => SetProperty(ref _label, value);
        }

        public bool IsDragging
        {
            get => _isDragging;
            set => SetProperty(ref _isDragging, value);
        }

        public IRoom Room { get; set; }

        public MvxCommand<DragItemViewModel<RoomOrderItemViewModel>> OnDragStartedCommand { get; set; }
        public MvxCommand<DragItemViewModel<RoomOrderItemViewModel>> OnDragChangedCommand { get; set; }
        public MvxAsyncCommand OnDragEndedCommand { get; set; }
    }
}
