/*
 * Drives drag-and-drop reordering for a room order row. A long click starts a platform drag with a
 * custom shadow and then reports the start of the drag to the bound RoomOrderItemViewModel. While
 * the drag moves, each row the pointer enters reports its adapter position through
 * OnDragChangedCommand. A drop, or an end without a handled drop, runs OnDragEndedCommand. The
 * constructor calls CreateControls once, and that is where the handlers are attached.
 */
using System;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using AndroidX.RecyclerView.Widget;
using FFImageLoading.Svg.Platform;
using FFImageLoading.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using RenroFen.Droid.Extensions;
using RenroFen.Droid.Views.Helpers;
using RenroFen.ViewModels.Items;
using static AndroidX.AppCompat.Widget.ActivityChooserView;

namespace RenroFen.Droid.Views.CustomControls.WiringAccessories
{
    public class RoomOrderViewHolder : BaseRecyclerViewHolder
    {
        private ImageViewAsync _dragImage;
        /// <summary>
        /// Guards against repeated Entered reports and is cleared on Exited and Ended.
        /// </summary>
        private bool _isDraggedViewInBounds;

        public RoomOrderViewHolder(View itemView, IMvxAndroidBindingContext context)
                    : base(itemView, context)
        {
            CreateControls();
        }

        public RoomOrderItemViewModel ViewModel => DataContext as RoomOrderItemViewModel;

        private void CreateControls()
        {
            ItemView.Drag += ItemView_Drag;
            ItemView.LongClick += ItemView_LongClick;

            _dragImage = (ImageViewAsync)ItemView.FindViewById(Resource.Id.ImageDragGang);
            _dragImage.LoadSvgCustom("GlobalDragDrop.svg", new SvgDataResolver(30, 30, true));
        }

        private void ItemView_Drag(object sender, View.DragEventArgs e)
        {
            DragEvent dragEvent = e.Event;

            switch (dragEvent.Action)
            {
                case DragAction.Ended:
                    _isDraggedViewInBounds = false;
                    // Skips the end command when the drop was already handled, which the Drop
                    // branch does whenever a view model is bound.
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
                    e.Handled = true;
                    break;

                case DragAction.Entered:
                    // Section items, rows without an adapter position and a second entry before
                    // leaving are all ignored, so only item rows report their position.
                    if (_isDraggedViewInBounds == true ||
                        DataContext is GenericSectionItemViewModel ||
                        AdapterPosition == RecyclerView.NoPosition)
                        break;

                    _isDraggedViewInBounds = true;
                    ViewModel?.OnDragChangedCommand.Execute(new DragItemViewModel<RoomOrderItemViewModel> { DraggingRowIndex = AdapterPosition });

                    break;

                case DragAction.Exited:
                    _isDraggedViewInBounds = false;
                    break;
                case DragAction.Location:
                    break;
                case DragAction.Drop:

                    // The drop target runs the end command itself, and marking the event handled
                    // makes the later Ended event carry a true Result.
                    if (ViewModel != null)
                    {
                        ViewModel.OnDragEndedCommand.Execute(null);
                        e.Handled = true;
                    }

                    break;
            }
        }

        private void ItemView_LongClick(object sender, View.LongClickEventArgs e)
        {
            var view = sender as View;
            var customShadow = new CustomDragShadowBuilder(view);
            // One shadow builder instance serves both drag methods; StartDragAndDrop is used from
            // API level 24 onward.
            if (Android.OS.Build.VERSION.SdkInt < Android.OS.BuildVersionCodes.N)
                view.StartDrag(null, customShadow, null, 512);
            else
                view.StartDragAndDrop(null, customShadow, null, 512);

            // Unlike the gang rows, this view model hears of the drag only after the drag has
            // started.
            ViewModel?.OnDragStartedCommand.Execute(new DragItemViewModel<RoomOrderItemViewModel> { DraggingRowIndex = AdapterPosition, DraggingItemViewModel = ViewModel });
        }
    }
}
