/*
 * Binds a gang row of the rooms overview list and lets the user reorder gangs by drag and drop.
 * The constructor wires the drag and long-click handlers, resolves the local image service and
 * finds the image views. It then binds ImageFilePath and IsObsolete from GangItemViewModel, and
 * their setters update those views. A long click announces the drag to the view model and starts a
 * platform drag. Each row the drag enters reports itself through OnDragChangedCommand, and the
 * drag finishes through OnDragEndedCommand. Dispose detaches both handlers and disposes the three
 * image views.
 */
using System;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using DataLayer.Portable.Infrastructure;
using FFImageLoading.Svg.Platform;
using FFImageLoading.Views;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using RenroFen.Droid.Extensions;
using RenroFen.Droid.Views.Helpers;
using RenroFen.ViewModels.Items;

namespace RenroFen.Droid.Views.CustomControls.WiringAccessories
{
    public class GangViewHolder : MvxRecyclerViewHolder
    {
        private ImageViewAsync _wiringAccessoryMechanismImage;
        private ImageViewAsync _dragImage;
        private ImageViewAsync _infoImage;
        private string _imageFilePath;
        private bool _isObsolete;
        private ILocalImageService _localImageService;
        /// <summary>
        /// Set on the first Entered of a drag and cleared by Exited or Ended, so each stay inside
        /// the row reports its position once.
        /// </summary>
        private bool _isDraggedViewInBounds;

        public GangViewHolder(View itemView, IMvxAndroidBindingContext context)
            : base(itemView, context)
        {
            ItemView.Drag += ItemView_Drag;
            ItemView.LongClick += ItemView_LongClick;
            // Resolved before SetBindings, because applying the bindings can run the ImageFilePath
            // setter, which reads this service.
            _localImageService = Mvx.IoCProvider.Resolve<ILocalImageService>();

            // Controls must exist before SetBindings, because the bound setters write to the image
            // fields and would otherwise find them null.
            CreateControls();
            SetBindings();
        }

        public bool IsObsolete
        {
            get { return _isObsolete; }
            set
            {
                _isObsolete = value;
                // Gone rather than Invisible, so a row that is not obsolete gives the icon no
                // space.
                _infoImage.Visibility = _isObsolete ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public string ImageFilePath
        {
            get { return _imageFilePath; }
            set
            {
                _imageFilePath = value;
                // Only a non-null path loads content; it is fetched through the service's cache
                // together with the service's WiringAccessoriesMechanism value.
                if (_imageFilePath != null)
                    _wiringAccessoryMechanismImage.LoadSvgContentCached(
                        _localImageService.GetFileContentWithCache(_imageFilePath,
                        _localImageService.WiringAccessoriesMechanism));
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A zero handle means the Java peer of the view no longer exists, so the handlers
                // are detached only while the peer is still alive.
                if (ItemView != null && ItemView.Handle != IntPtr.Zero)
                {
                    ItemView.Drag -= ItemView_Drag;
                    ItemView.LongClick -= ItemView_LongClick;
                }

                _wiringAccessoryMechanismImage.SafeDispose();
                _dragImage.SafeDispose();
                _infoImage.SafeDispose();
            }
            base.Dispose(disposing);
        }

        private void CreateControls()
        {
            _wiringAccessoryMechanismImage = (ImageViewAsync)ItemView.FindViewById(Resource.Id.ImageWiringAccessoryMechanismImage);
            _dragImage = (ImageViewAsync)ItemView.FindViewById(Resource.Id.ImageDragGang);
            _dragImage.LoadSvgCustom("GlobalDragDrop.svg", new SvgDataResolver(30, 30, true));
            _infoImage = (ImageViewAsync)ItemView.FindViewById(Resource.Id.RowGangListInformationImage);
            _infoImage.LoadSvgCustom("BlueInformation.svg", new SvgDataResolver(30, 30, true));
        }

        private void SetBindings()
        {
            var bindingSet = this.CreateBindingSet<GangViewHolder, GangItemViewModel>();
            bindingSet.Bind(this).For(v => v.ImageFilePath).To(vm => vm.ImageFilePath);
            bindingSet.Bind(this).For(v => v.IsObsolete).To(vm => vm.IsObsolete);
            bindingSet.Apply();
        }
        private void ItemView_Drag(object sender, View.DragEventArgs e)
        {
            DragEvent dragEvent = e.Event;

            switch (dragEvent.Action)
            {
                case DragAction.Ended:
                    _isDraggedViewInBounds = false;
                    // A true Result means a drop target handled the drop, as the Drop branch below
                    // does whenever a gang view model is bound, so the end command is not run
                    // twice.
                    if (dragEvent.Result)
                    {
                        e.Handled = true;
                        return;
                    }

                    // The async command is posted to the view's message queue, so it runs after
                    // this drag callback has returned.
                    if (DataContext is GangItemViewModel gangEndedItemViewModel)
                    {
                        (sender as View).Post(async () => await gangEndedItemViewModel.OnDragEndedCommand.ExecuteAsync());
                        e.Handled = true;
                        return;
                    }

                    e.Handled = false;
                    break;

                case DragAction.Started:
                    // Returning handled for Started keeps this row subscribed to the rest of the
                    // drag.
                    e.Handled = true;
                    break;

                case DragAction.Entered:
                    if (_isDraggedViewInBounds == true)
                        break;

                    _isDraggedViewInBounds = true;
                    // Example: entering the row at adapter position 4 sends DraggingRowIndex 4,
                    // while rows at NoPosition send nothing.
                    if (DataContext is GangItemViewModel gangItemViewModel && AdapterPosition != RecyclerView.NoPosition)
                        gangItemViewModel.OnDragChangedCommand.Execute(new DragGangItemViewModel { DraggingRowIndex = AdapterPosition });

                    break;

                case DragAction.Exited:
                    _isDraggedViewInBounds = false;
                    break;
                case DragAction.Location:
                    break;
                case DragAction.Drop:

                    if (DataContext is GangItemViewModel gangDroppedItemViewModel)
                    {
                        gangDroppedItemViewModel.OnDragEndedCommand.Execute(null);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void ItemView_LongClick(object sender, View.LongClickEventArgs e)
        {
            // The view model learns of the drag first, with this row's position and item, before
            // the platform drag begins.
            if (DataContext is GangItemViewModel gangItemViewModel)
                gangItemViewModel.OnDragStartedCommand.Execute(new DragGangItemViewModel { DraggingRowIndex = AdapterPosition, DraggingGangItemViewModel = gangItemViewModel });

            var view = sender as View;
            // StartDragAndDrop exists from API level 24 (N); older devices use StartDrag, and both
            // get the same kind of custom shadow.
            if (Android.OS.Build.VERSION.SdkInt < Android.OS.BuildVersionCodes.N)
                view.StartDrag(null, new CustomDragShadowBuilder(view), null, 512);
            else
                view.StartDragAndDrop(null, new CustomDragShadowBuilder(view), null, 512);
        }
    }
}
