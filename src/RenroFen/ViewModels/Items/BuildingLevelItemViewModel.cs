/*
 * Section item keyed by an IBuildingLevel, with drag-changed and drag-ended commands assigned by
 * callers; neither raises change notification.
 */
using DataLayer.Portable.Catalog;
using MvvmCross.Commands;

namespace RenroFen.ViewModels.Items
{
    public class BuildingLevelItemViewModel : GenericSectionItemViewModel<IBuildingLevel>
    {
        #region Getter/Setter

        public MvxCommand<DragItemViewModel<RoomOrderItemViewModel>> OnDragChangedCommand { get; set; }

        public MvxAsyncCommand OnDragEndedCommand { get; set; }

        #endregion
    }
}
