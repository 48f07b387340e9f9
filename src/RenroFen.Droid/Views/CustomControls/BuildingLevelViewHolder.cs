/*
 * Turns Android drag events on a building level row into commands on the bound
 * BuildingLevelItemViewModel. When a drag enters the row, OnDragChangedCommand receives the row's
 * adapter position. A drop, or a drag that ends without a handled drop, runs OnDragEndedCommand. A
 * single flag stops one stay inside the row from being reported more than once before the drag
 * leaves or ends.
 */
using System;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using RenroFen.Droid.Views.Helpers;
using RenroFen.ViewModels.Items;

namespace RenroFen.Droid.Views.CustomControls
{
    public class BuildingLevelViewHolder : BaseRecyclerViewHolder
    {
        private bool _isDraggedViewInBounds;

        public BuildingLevelViewHolder(View itemView, IMvxAndroidBindingContext context)
                    : base(itemView, context)
        {
            ItemView.Drag += ItemView_Drag;
        }

        public BuildingLevelItemViewModel ViewModel => DataContext as BuildingLevelItemViewModel;

        private void ItemView_Drag(object sender, View.DragEventArgs e)
        {
            DragEvent dragEvent = e.Event;

            switch (dragEvent.Action)
            {
                case DragAction.Ended:
                    _isDraggedViewInBounds = false;
                    // Result is true when some drop target handled the drop, for instance when the
                    // Drop branch below ran the command, so the end command is not run a second
                    // time.
                    if (dragEvent.Result)
                    {
                        e.Handled = true;
                        return;
                    }

                    if (ViewModel != null)
                    {
                        ViewModel.OnDragEndedCommand.Execute(null);
                        e.Handled = true;
                    }

                    e.Handled = false;
                    break;

                case DragAction.Started:
                    // Answering true to Started keeps this view receiving the later events of the
                    // same drag.
                    e.Handled = true;
                    break;

                case DragAction.Entered:
                    if (_isDraggedViewInBounds == true)
                        break;

                    _isDraggedViewInBounds = true;
                    // The position check skips rows that the RecyclerView has detached or not yet
                    // laid out.
                    if (DataContext is BuildingLevelItemViewModel && AdapterPosition != RecyclerView.NoPosition)
                        ViewModel?.OnDragChangedCommand.Execute(new DragItemViewModel<RoomOrderItemViewModel> { DraggingRowIndex = AdapterPosition });

                    break;

                case DragAction.Exited:
                    _isDraggedViewInBounds = false;
                    break;
                case DragAction.Location:
                    break;
                case DragAction.Drop:

                    if (ViewModel != null)
                    {
                        ViewModel.OnDragEndedCommand.Execute(null);
                        e.Handled = true;
                    }

                    break;
            }
        }
    }
}
