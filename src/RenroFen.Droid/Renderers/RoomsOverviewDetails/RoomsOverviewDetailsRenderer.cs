/*
 * Renders a Forms RoomsOverviewDetailsView as a RoomsOverviewDetailsRecyclerView inside a
 * RelativeLayout, using an MvvmCross binding context built from the element's BindingContext. Item
 * clicks go to the element's ItemsSelectedCommand. A ScrollDetector links list scrolling to a
 * sibling Grid named RoomSelectionView. Scrolling by a positive dy shifts that grid upward, and
 * any other scroll animates it back to zero. The detector is added when the view is created. When
 * the drag destination changes, all listeners are cleared and the detector is re-added only if the
 * new destination is 0.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using RenroFen.Droid.Views.CustomControls.WiringAccessories;
using RenroFen.Droid.Views.Helpers;
using RenroFen.Forms.CustomControls.WiringAccessories;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using RelativeLayout = Android.Widget.RelativeLayout;
using ViewRenderer = Xamarin.Forms.Platform.Android.ViewRenderer;

[assembly: Xamarin.Forms.ExportRenderer(typeof(RenroFen.Forms.CustomControls.WiringAccessories.RoomsOverviewDetailsView), typeof(RenroFen.Droid.Renderers.RoomsOverviewDetails.RoomsOverviewDetailsRenderer))]

namespace RenroFen.Droid.Renderers.RoomsOverviewDetails
{
    public class RoomsOverviewDetailsRenderer : ViewRenderer<RoomsOverviewDetailsView, RelativeLayout>, IMvxLayoutInflaterHolder
    {
        /// <summary>
        /// Name of the Grid looked up in the element's parent.
        /// </summary>
        private const string ConstantRoomSelectionViewName = "RoomSelectionView";
        /// <summary>
        /// Item extent, halved to centre a row inside the list's width.
        /// </summary>
        private const int ConstantItemHeight = 64;
        private RoomsOverviewDetailsRecyclerView _recyclerView;

        public RoomsOverviewDetailsRenderer(Context context)
            : base(context)
        {
        }

        public LayoutInflater LayoutInflater =>
            Context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;

        protected override void OnElementChanged(ElementChangedEventArgs<RoomsOverviewDetailsView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
                CreateView(e.NewElement);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == RoomsOverviewDetailsView.ItemsSourceProperty.PropertyName)
            {
                _recyclerView.ItemsSource = Element.ItemsSource;
            }
            else if (e.PropertyName == RoomsOverviewDetailsView.ItemsSelectedCommandProperty.PropertyName)
            {
                _recyclerView.ItemClick = Element.ItemsSelectedCommand;
            }
            else if (e.PropertyName == RoomsOverviewDetailsView.DraggingDestinationIndexProperty.PropertyName)
            {
                // Clearing before re-adding keeps listeners from stacking across changes. For any
                // destination other than 0, the grid stops tracking the scroll.
                _recyclerView.ClearOnScrollListeners();
                if (Element.DraggingDestinationIndex == 0)
                {
                    AddCustomScrollListener();
                }

                _recyclerView.GetAdapter().NotifyDataSetChanged();
                ScrollToDestination(Element.DraggingDestinationIndex);
            }
            else if (e.PropertyName == RoomsOverviewDetailsView.ItemRowToDisplayProperty.PropertyName
                     && Element.ItemRowToDisplay > 0)
            {
                // Example: a list 1080 px wide gives 540, minus 32, so the target row starts 508
                // px from the leading edge. This applies only when ItemRowToDisplay is greater
                // than 0.
                var widthOffset = _recyclerView.Width / 2;
                var itemWithOffset = widthOffset - ConstantItemHeight / 2;
                var layoutManager = _recyclerView.GetLayoutManager() as LinearLayoutManager;
                layoutManager.ScrollToPositionWithOffset(Element.ItemRowToDisplay, itemWithOffset);
            }
        }

        private void AddCustomScrollListener()
        {
            // If the named Grid is not found, no listener is added.
            var roomSelectionView = Element.Parent.FindByName<Grid>(RoomsOverviewDetailsRenderer.ConstantRoomSelectionViewName);
            if (roomSelectionView != null)
            {
                var scrollDetector = new ScrollDetector();
                scrollDetector.ActionDown = (dy) =>
                {
                    // The shift accumulates across callbacks, converted from pixels by density.
                    // Example: dy of 30 at a density of 3 moves the grid up by 10.
                    roomSelectionView.TranslationY -= dy / Resources.DisplayMetrics.Density;
                };
                scrollDetector.ActionUp = (dy) =>
                {
                    // Any dy of zero or less animates the grid back to its resting position over
                    // 200 ms with a cubic ease-out.
                    roomSelectionView.TranslateTo(0, 0, 200, Easing.CubicOut);
                };

                _recyclerView.AddOnScrollListener(scrollDetector);
            }
        }

        private void CreateView(RoomsOverviewDetailsView roomsOverviewDetailsView)
        {
            var containerView = new RelativeLayout(Context);
            var bindingContext = new MvxAndroidBindingContext(Context, this, Element.BindingContext);
            _recyclerView = new RoomsOverviewDetailsRecyclerView(Context, null, bindingContext, roomsOverviewDetailsView)
            {
                ItemsSource = Element.ItemsSource,
                ItemClick = Element.ItemsSelectedCommand,
                HorizontalScrollBarEnabled = false
            };
            // The listener is attached at creation, whatever the drag state.
            AddCustomScrollListener();

            containerView.AddView(_recyclerView);
            SetNativeControl(containerView);
        }

        private void ScrollToDestination(int index)
        {
            // Same rule as in the rooms list: 0 is ignored, and a smooth scroll happens only when
            // the target is the first or last completely visible row.
            if (index != 0)
            {
                var smoothScroller = new CenterSmoothScroller(_recyclerView.Context) {TargetPosition = index};
                var layoutManager = _recyclerView.GetLayoutManager();
                var firstVisibleItem = ((LinearLayoutManager)layoutManager).FindFirstCompletelyVisibleItemPosition();
                var lastVisibleItem = ((LinearLayoutManager)layoutManager).FindLastCompletelyVisibleItemPosition();

                if (layoutManager != null && (index == firstVisibleItem || index == lastVisibleItem))
                {
                    layoutManager.StartSmoothScroll(smoothScroller);
                }
            }
        }
    }

    /// <summary>
    /// Sends each scroll callback to ActionDown when dy is positive and to ActionUp otherwise, with
    /// that dy as the argument. Both actions must be set before scroll events arrive.
    /// </summary>
    public class ScrollDetector : RecyclerView.OnScrollListener
    {
        public Action<int> ActionDown;
        public Action<int> ActionUp;

        public override void OnScrollStateChanged(RecyclerView recyclerView, int newState)
        {
            base.OnScrollStateChanged(recyclerView, newState);
        }

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            base.OnScrolled(recyclerView, dx, dy);
            if (dy > 0)
                ActionDown(dy);
            else
                ActionUp(dy);
        }
    }
}
