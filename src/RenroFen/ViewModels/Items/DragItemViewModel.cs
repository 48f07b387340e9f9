/*
 * Generic drag state: row index, raw and plain X and Y values, and the dragged item of type T,
 * without notifications.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class DragItemViewModel<T> : MvxNotifyPropertyChanged
    {
        public int DraggingRowIndex { get; set; }
        public float DraggingXRaw { get; set; }
        public float DraggingX { get; set; }
        public float DraggingYRaw { get; set; }
        public float DraggingY { get; set; }
        public T DraggingItemViewModel { get; set; }
    }
}
