/*
 * Shows a TrunkingGridView as a native RelativeLayout wrapping a TrunkingRecyclerView. The
 * recycler view's items come from the element's ItemsSource, and each cell is inflated from
 * item_trunking_rectangle_layout and bound through an MvvmCross binding context built on the
 * element's BindingContext. Cells are arranged by a horizontal GridLayoutManager with
 * LayoutRowCount rows. An ItemTouchHelper with HouseholdTrunkingLayoutItemTouchHelper handles
 * touch moves on the cells. The renderer also serves as the layout inflater holder for that
 * binding context. Later ItemsSource changes on the element are copied to the recycler view, which
 * requires CreateView to have run first.
 */
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using Xamarin.Forms.Platform.Android;
using AndroidRelativeLayout = Android.Widget.RelativeLayout;
using AndroidX.RecyclerView.Widget;
using Android.Content;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.CustomControls.WiringAccessories;
using RenroFen.Droid.Views.Helpers;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using Android.Views;
using MvvmCross.Platforms.Android.Views;
using RenroFen.Droid.Views;

[assembly: Xamarin.Forms.ExportRenderer(typeof(RenroFen.Forms.CustomControls.TrunkingGridView), typeof(RenroFen.Droid.Renderers.TrunkingGridRenderer))]

namespace RenroFen.Droid.Renderers
{
    public class TrunkingGridRenderer : ViewRenderer<TrunkingGridView, AndroidRelativeLayout>, IMvxLayoutInflaterHolder
    {
        private MvxRecyclerView _layoutItemsRecyclerView;
        private GridLayoutManager _gridLayoutManager;
        private ItemTouchHelper _itemTouchHelper;

        public TrunkingGridRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// The binding context created in CreateView names this renderer as its inflater holder.
        /// The adapter reaches this inflater through BindingContext.LayoutInflaterHolder when it
        /// inflates cells.
        /// </summary>
        public LayoutInflater LayoutInflater =>
          (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);

        protected override void OnElementChanged(ElementChangedEventArgs<TrunkingGridView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                CreateView(e.NewElement);
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // The comparison uses only the property name string, so it matches the
            // TrunkingGridView's change of a property with that same name.
            if (e.PropertyName == RoomsOverviewDetailsView.ItemsSourceProperty.PropertyName)
            {
                _layoutItemsRecyclerView.ItemsSource = Element.ItemsSource;
            }
        }

        private void CreateView(TrunkingGridView trunkingGridView)
        {
            var layout = new AndroidRelativeLayout(Context);
            // Item bindings resolve against the Forms element's BindingContext, which is the data
            // context passed here.
            var bindingContext = new MvxAndroidBindingContext(Context, this, Element.BindingContext);

            // Create the recycle view
            _layoutItemsRecyclerView = new TrunkingRecyclerView(Context, null, bindingContext, trunkingGridView);

            _layoutItemsRecyclerView.ItemsSource = Element.ItemsSource;
            // The adapter creates holders only for this layout id as view type, so cells must use
            // this template.
            _layoutItemsRecyclerView.ItemTemplateId = Resource.Layout.item_trunking_rectangle_layout;
            _layoutItemsRecyclerView.NestedScrollingEnabled = false;
            _layoutItemsRecyclerView.SetClipChildren(false);
            _layoutItemsRecyclerView.SetClipToPadding(false);
            _layoutItemsRecyclerView.HasFixedSize = false;
            // Horizontal orientation with a span of LayoutRowCount fills cells column by column.
            // For example, with 3 rows, items 0, 1 and 2 form the first column and item 3 starts
            // the second.
            _gridLayoutManager = new GridLayoutManager(Context, Element.LayoutRowCount, LinearLayoutManager.Horizontal, false)
            {
                AutoMeasureEnabled = true
            };
            _layoutItemsRecyclerView.SetLayoutManager(_gridLayoutManager);

            // The helper is attached to the recycler view only after the layout manager is set.
            _itemTouchHelper = new ItemTouchHelper(new HouseholdTrunkingLayoutItemTouchHelper(trunkingGridView, 15, 0));
            _itemTouchHelper.AttachToRecyclerView(_layoutItemsRecyclerView);

            layout.AddView(_layoutItemsRecyclerView);
            // The native control is published only after the recycler view is fully configured and
            // placed in the layout.
            SetNativeControl(layout);
        }
    }
}
