/*
 * Holds the state of a gang item being dragged: its row index, raw and plain X and Y values, and
 * the dragged gang item. None of these raise notifications.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class DragGangItemViewModel : MvxNotifyPropertyChanged
    {
        public int DraggingRowIndex { get; set; }
        public float DraggingXRaw { get; set; }
        public float DraggingX { get; set; }
        public float DraggingYRaw { get; set; }
        public float DraggingY { get; set; }
        public GangItemViewModel DraggingGangItemViewModel { get; set; }
    }
}
