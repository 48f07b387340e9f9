/*
 * Ties RecyclerView drag-and-drop to a TrunkingGridView's commands. A long press starts a drag in
 * any of the four directions. Each move over another item reports the (from, to) adapter positions
 * through DragChangedCommand, and DragEndedCommand fires once the dragged view is released and
 * cleared. Swiping is turned off.
 */
using System;
using AndroidX.RecyclerView.Widget;
using RenroFen.Forms.CustomControls;


namespace RenroFen.Droid.Views.Helpers
{
    public class HouseholdTrunkingLayoutItemTouchHelper : ItemTouchHelper.SimpleCallback
    {
        private readonly TrunkingGridView _trunkingGridView;

        public HouseholdTrunkingLayoutItemTouchHelper(TrunkingGridView trunkingGridView, int dragDirs, int swipeDirs) :
            base(dragDirs, swipeDirs)
        {
            _trunkingGridView = trunkingGridView;
        }

        public override bool IsItemViewSwipeEnabled => false;

        public override bool IsLongPressDragEnabled => true;

        public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            return MakeMovementFlags(ItemTouchHelper.Up | ItemTouchHelper.Down | ItemTouchHelper.Left | ItemTouchHelper.Right, 0);
        }

        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder,
            RecyclerView.ViewHolder target)
        {
            // Dragging the item at 2 over the one at 5 sends (2, 5). Nothing here moves adapter
            // items; returning true only tells ItemTouchHelper that the move happened.
            _trunkingGridView?.DragChangedCommand?.Execute(
                new Tuple<int, int>(viewHolder.AdapterPosition, target.AdapterPosition));
            return true;
        }

        public override void ClearView(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            _trunkingGridView?.DragEndedCommand?.Execute(null);
            base.ClearView(recyclerView, viewHolder);
        }

        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
        {
        }
    }
}
