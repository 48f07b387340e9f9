/*
 * Code-behind for a page that slides a room selection strip out of view as its lists scroll down
 * and back in on scroll up, and that reacts to three view-model interactions. Each interaction
 * reaches the page through a bindable property tied to the same-named view-model property in
 * OnBindingContextChanged. Its change callback forwards the new value to a CLR setter, which moves
 * the Requested handler from the old instance to the new one. The handlers then unfocus the notes
 * editor, animate the strip back into place, or hide the selection header around a screen capture.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.CustomControls.WiringAccessories;
using RenroFen.ViewModels.Projects.WiringAccessories;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.WiringAccessories
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryRoomsOverviewPage : BasePage<InventoryRoomsOverviewViewModel>
    {
        /// <summary>
        /// Last ScrollY seen by ScrollView_Scrolled, starting at 0; comparing it with the new
        /// ScrollY gives scroll direction and distance.
        /// </summary>
        private double _previousScrollPosition;

        /// <summary>
        /// Each field holds the interaction instance currently subscribed to, so the setter can
        /// unsubscribe from exactly that instance when a new value arrives.
        /// </summary>
        private IMvxInteraction _unfocusEditorInteraction;
        private IMvxInteraction _roomSelectionViewInteraction;
        private IMvxInteraction _calculateShareIconBoundsInteraction;

        /// <summary>
        /// The propertyChanged callback is the only bridge from the binding to the CLR property, so
        /// the Requested subscription follows whatever the view model exposes.
        /// </summary>
        public static readonly BindableProperty UnfocusEditorInteractionProperty = BindableProperty.Create(nameof(UnfocusEditorInteraction),
                                                                                                                           typeof(IMvxInteraction),
                                                                                                                           typeof(InventoryRoomsOverviewPage),
                                                                                                                           default(IMvxInteraction),
                                                                                                                           propertyChanged: OnUnfocusEditorInteractionChanged);

        public static readonly BindableProperty RoomSelectionViewInteractionProperty = BindableProperty.Create(nameof(RoomSelectionViewInteraction),
                                                                                                                            typeof(IMvxInteraction),
                                                                                                                            typeof(InventoryRoomsOverviewPage),
                                                                                                                            default(IMvxInteraction),
                                                                                                                            propertyChanged: OnRoomSelectionViewInteractionChanged);

        public static readonly BindableProperty CalculateShareIconBoundsInteractionProperty = BindableProperty.Create(nameof(CalculateShareIconBoundsInteraction),
                                                                                                                                 typeof(IMvxInteraction),
                                                                                                                                 typeof(InventoryRoomsOverviewPage),
                                                                                                                                 default(IMvxInteraction),
                                                                                                                                 propertyChanged: OnCalculateShareIconBoundsInteractionChanged);

        public InventoryRoomsOverviewPage()
        {
            InitializeComponent();
        }

        public IMvxInteraction UnfocusEditorInteraction
        {
            get => _unfocusEditorInteraction;
            // Detaching before reassigning keeps one handler per live interaction; without it a
            // replaced interaction would keep calling into this page and repeated rebinds would
            // stack handlers.
            set
            {
                if (_unfocusEditorInteraction != null)
                {
                    _unfocusEditorInteraction.Requested -= UnfocusEditorInteraction_Requested;
                }

                _unfocusEditorInteraction = value;
                // A null value leaves the handler detached.
                if (_unfocusEditorInteraction != null)
                {
                    _unfocusEditorInteraction.Requested += UnfocusEditorInteraction_Requested;
                }
            }
        }

        public IMvxInteraction RoomSelectionViewInteraction
        {
            get => _roomSelectionViewInteraction;
            set
            {
                if (_roomSelectionViewInteraction != null)
                {
                    _roomSelectionViewInteraction.Requested -= RoomSelectionViewInteraction_Requested;
                }

                _roomSelectionViewInteraction = value;
                if (_roomSelectionViewInteraction != null)
                {
                    _roomSelectionViewInteraction.Requested += RoomSelectionViewInteraction_Requested;
                }
            }
        }

        public IMvxInteraction CalculateShareIconBoundsInteraction
        {
            get => _calculateShareIconBoundsInteraction;
            set
            {
                if (_calculateShareIconBoundsInteraction != null)
                {
                    _calculateShareIconBoundsInteraction.Requested -= CalculateShareIconBoundsInteraction_Requested;
                }

                _calculateShareIconBoundsInteraction = value;
                if (_calculateShareIconBoundsInteraction != null)
                {
                    _calculateShareIconBoundsInteraction.Requested += CalculateShareIconBoundsInteraction_Requested;
                }
            }
        }

        /// <summary>
        /// The bindings are re-created on every context change, so their source paths resolve
        /// against the current BindingContext, normally the view model, whose properties share
        /// these names.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            this.SetBinding(UnfocusEditorInteractionProperty,
                            new Binding(nameof(UnfocusEditorInteraction)));

            this.SetBinding(RoomSelectionViewInteractionProperty,
                            new Binding(nameof(RoomSelectionViewInteraction)));

            this.SetBinding(CalculateShareIconBoundsInteractionProperty,
                            new Binding(nameof(CalculateShareIconBoundsInteraction)));
        }

        /// <summary>
        /// The type check makes the callback a no-op if the property is ever set on another
        /// BindableObject; a null newValue simply clears the subscription through the setter.
        /// </summary>
        private static void OnUnfocusEditorInteractionChanged(BindableObject bindable,
                                                              object oldValue,
                                                              object newValue)
        {
            if (bindable is InventoryRoomsOverviewPage view)
            {
                view.UnfocusEditorInteraction = (IMvxInteraction)newValue;
            }
        }

        private static void OnRoomSelectionViewInteractionChanged(BindableObject bindable,
                                                                  object oldValue,
                                                                  object newValue)
        {
            if (bindable is InventoryRoomsOverviewPage view)
            {
                view.RoomSelectionViewInteraction = (IMvxInteraction)newValue;
            }
        }

        private static void OnCalculateShareIconBoundsInteractionChanged(BindableObject bindable,
                                                                         object oldValue,
                                                                         object newValue)
        {
            if (bindable is InventoryRoomsOverviewPage view)
            {
                view.CalculateShareIconBoundsInteraction = (IMvxInteraction)newValue;
            }
        }

        private void UnfocusEditorInteraction_Requested(object sender, EventArgs e)
        {
            notesEditor.Unfocus();
        }

        private void RoomSelectionViewInteraction_Requested(object sender, EventArgs e)
        {
            // The returned task is discarded, so the 200 ms slide back to TranslationY 0 runs
            // without blocking the event raiser.
            _ = RoomSelectionView.TranslateTo(0, 0, 200, Easing.CubicOut);
        }

        /// <summary>
        /// async void is required to match the event handler signature, so exceptions after an
        /// await are not observed by the caller.
        /// </summary>
        private async void CalculateShareIconBoundsInteraction_Requested(object sender, EventArgs eventArgs)
        {
            // With the picture sorting view hidden nothing is hidden or captured.
            if (PictureSortingView.IsVisible == false)
            {
                return;
            }

            // The header is hidden before the capture and only shown again by the timer below, so
            // it stays hidden for at least 350 ms after the capture returns.
            selectionModeHeader.IsVisible = false;

            var renderedView = await Screenshot.CaptureAsync();

            await Task.Delay(10).ContinueWith(task => Device.BeginInvokeOnMainThread(async () =>
            {
                await Task.Delay(10);
            }));

            // The callback returns false, so the timer fires once; the visibility change is
            // marshalled to the main thread because it touches a view.
            Device.StartTimer(TimeSpan.FromMilliseconds(350),
                              () =>
                              {
                                  Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                                  {
                                          selectionModeHeader.IsVisible = true;
                                  });
                                  return false;
                              });
        }

        private void CollectionView_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            // TranslationY is rounded to an int for the comparisons; 0 means the strip is fully
            // shown and values down to -Height mean it is slid up.
            var roundedTranslationY = Convert.ToInt32(RoomSelectionView.TranslationY);

            // A positive VerticalDelta means scrolling down, so the strip moves up by the same
            // amount; e.g. Height 60, TranslationY 0, delta 20 gives -20, then a delta of 50 gives
            // -70, after which -70 is not greater than -60 and further downward scrolling leaves
            // it alone.
            if (roundedTranslationY > -RoomSelectionView.Height && e.VerticalDelta > 0)
            {
                RoomSelectionView.TranslationY += -e.VerticalDelta;
            }
            else if (roundedTranslationY != 0 && e.VerticalDelta < 0)
            {
                // Reached only for an upward scroll while the strip is not at 0, and then animates
                // it fully back in.
                if (Math.Abs(e.VerticalDelta) > 0)
                {
                    _ = RoomSelectionView.TranslateTo(0, 0, 200, Easing.CubicOut);
                }
            }
        }

        private void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            // Scrolling up snaps the strip fully back in with an animation while recording the new
            // position; an unchanged ScrollY matches neither branch and does nothing.
            if (_previousScrollPosition > e.ScrollY)
            {
                _previousScrollPosition = e.ScrollY;

                _ = RoomSelectionView.TranslateTo(0, 0, 200, Easing.CubicOut);
            }
            else if (_previousScrollPosition < e.ScrollY)
            {
                // Scrolling down shifts the strip up by the scroll distance; e.g. previous 100 and
                // ScrollY 130 add -30 to TranslationY, with no lower limit applied here.
                RoomSelectionView.TranslationY += _previousScrollPosition - e.ScrollY;

                _previousScrollPosition = e.ScrollY;
            }
        }

        private void GenericTabButtonView_IsSelectedChanged(object sender, EventArgs e)
        {
            var button = sender as GenericTabButtonView;
            // A sender that is not a GenericTabButtonView gives null, and null?.IsSelected is not
            // true, so only a selected tab button scrolls the mini tab bar to centre it, animated
            // and without awaiting.
            if (button?.IsSelected == true)
            {
                miniTabScrollView.ScrollToAsync(button, ScrollToPosition.Center, true);
            }
        }
    }
}
