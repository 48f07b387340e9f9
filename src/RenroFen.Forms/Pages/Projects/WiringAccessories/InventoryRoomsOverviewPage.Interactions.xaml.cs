/*
 * Declares three two-way bindable properties through which the view model can hand interaction
 * objects to the page, each wired to a change callback that runs when a new value is bound. A
 * handler then measures the share icon in the selection-mode header and passes its screen bounds
 * to the photos view model, which shows the share popup there.
 */
using RenroFen.Core;
using RenroFen.Core.Models;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.Models.Projects;
using RenroFen.DataLayer.Portable;
using RenroFen.ViewModels.Projects.WiringAccessories;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MvvmCross.ViewModels;
using System;
using RenroFen.Forms.CustomControls.WiringAccessories;
using MvvmCross.Platforms.Xamarin.Views;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.CustomControls.CustomViewCells;
using RenroFen.Forms.Utilities;

namespace RenroFen.Forms.Pages.Projects.WiringAccessories
{
    public partial class InventoryRoomsOverviewPage : BasePage<InventoryRoomsOverviewViewModel>
    {
        /// <summary>
        /// The change callback fires on each new interaction assigned through the binding.
        /// </summary>
        public readonly static BindableProperty UnfocusEditorInteractionProperty =
            BindableProperty.Create(
                nameof(UnfocusEditorInteraction),
                typeof(IMvxInteraction),
                typeof(InventoryRoomsOverviewPage),
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: OnUnfocusEditorInteractionChanged);

        public readonly static BindableProperty RoomSelectionViewInteractionProperty =
            BindableProperty.Create(
                nameof(RoomSelectionViewInteraction),
                typeof(IMvxInteraction),
                typeof(InventoryRoomsOverviewPage),
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: OnRoomSelectionViewInteractionChanged);

        public readonly static BindableProperty CalculateShareIconBoundsInteractionProperty =
            BindableProperty.Create(
                nameof(CalculateShareIconBoundsInteraction),
                typeof(IMvxInteraction),
                typeof(InventoryRoomsOverviewPage),
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: OnCalculateShareIconBoundsInteractionChanged);

        /// <summary>
        /// As an async void method, callers cannot await it, so they continue before the popup task
        /// finishes.
        /// </summary>
        private async void OnShowShareMaskInteractionChanged()
        {
            // Recalculate the icons x location on the screen.
            var iconFrame = ViewHelper.GetAbsoluteBounds(selectionModeHeader.ShareIcon);

            // Absolute bounds are measured each time so the popup lines up with the icon's current
            // position, whatever layout contains it.
            await ViewModel.PhotosViewModel.DisplaySharePopupAsync(iconFrame.ToSystemRectangle());
        }
    }
}
