/*
 * Renders a Forms RoomsListView as a RoomOrderRecyclerView inside a RelativeLayout. The list uses
 * an MvvmCross binding context built from the element's BindingContext, with this renderer acting
 * as the layout inflater holder. The native view is built once when a new element is attached.
 * Element property changes are then forwarded: ItemsSource replaces the list's items,
 * ItemRowToDisplay jumps straight to a row, and DraggingDestinationIndex refreshes every row and
 * may smooth scroll toward the drag target.
 */
using System.ComponentModel;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using RenroFen.Droid.Renderers.RoomsOverviewDetails;
using RenroFen.Droid.Views.CustomControls.WiringAccessories;
using RenroFen.Droid.Views.Helpers;
using RenroFen.Forms.CustomControls.WiringAccessories;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using RelativeLayout = Android.Widget.RelativeLayout;
using ViewRenderer = Xamarin.Forms.Platform.Android.ViewRenderer;

[assembly: Xamarin.Forms.ExportRenderer(typeof(RenroFen.Forms.CustomControls.WiringAccessories.RoomsListView), typeof(RenroFen.Droid.Renderers.RoomsOverviewDetails.RoomsListRenderer))]

namespace RenroFen.Droid.Renderers.RoomsOverviewDetails
{
    public class RoomsListRenderer : ViewRenderer<RoomsListView, RelativeLayout>, IMvxLayoutInflaterHolder
    {
        private RoomOrderRecyclerView _recyclerView;

        public RoomsListRenderer(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Fetched from the system service on every access. The binding context reaches it through
        /// this renderer.
        /// </summary>
        public LayoutInflater LayoutInflater =>
            Context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;

        protected override void OnElementChanged(ElementChangedEventArgs<RoomsListView> e)
        {
            base.OnElementChanged(e);

            // The native view is only built for a non-null new element. A null element leaves the
            // existing view untouched.
            if (e.NewElement != null)
                CreateView(e.NewElement);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == RoomsListView.ItemsSourceProperty.PropertyName)
            {
                _recyclerView.ItemsSource = Element.ItemsSource;
            }
            else if (e.PropertyName == RoomsListView.ItemRowToDisplayProperty.PropertyName)
            {
                ScrollToDestination(Element.ItemRowToDisplay);
            }
            else if (e.PropertyName == RoomsListView.DraggingDestinationIndexProperty.PropertyName)
            {
                // A full data-set refresh makes every row rebind to the new drag destination
                // before any scroll starts.
                _recyclerView.GetAdapter().NotifyDataSetChanged();
                ScrollUpDown(Element.DraggingDestinationIndex);
            }
        }

        private void CreateView(RoomsListView roomsListView)
        {
            var containerView = new RelativeLayout(Context);
            // This renderer is passed as the inflater holder so item layouts can be inflated
            // through LayoutInflater.
            var bindingContext = new MvxAndroidBindingContext(Context, this, Element.BindingContext);
            _recyclerView = new RoomOrderRecyclerView(Context, null, bindingContext, roomsListView)
            {
                ItemsSource = Element.ItemsSource,
                HorizontalScrollBarEnabled = false
            };
            containerView.AddView(_recyclerView);
            SetNativeControl(containerView);
        }

        /// <summary>
        /// An index of 0 is ignored. Otherwise the list scrolls only when the target is the first
        /// or last completely visible row. Example: with rows 3 to 8 fully visible, index 8
        /// triggers a smooth scroll, while index 5 does not.
        /// </summary>
        private void ScrollUpDown(int index)
        {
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

        /// <summary>
        /// Negative indices are ignored. ScrollToPosition jumps directly without animation.
        /// </summary>
        private void ScrollToDestination(int index)
        {
            if (index >= 0)
            {
                _recyclerView.ScrollToPosition(index);
            }
        }
    }
}
