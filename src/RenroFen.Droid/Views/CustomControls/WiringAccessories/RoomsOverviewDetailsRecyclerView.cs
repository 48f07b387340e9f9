/*
 * Sets up the rooms overview details list with its adapter and template selector. The header
 * heights the adapter needs are converted into pixels before the base constructor runs.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using RenroFen.Forms.CustomControls.WiringAccessories;
using RenroFen.ViewModels.Items;

namespace RenroFen.Droid.Views.CustomControls.WiringAccessories
{
    public class RoomsOverviewDetailsRecyclerView : MvxRecyclerView
    {
        public RoomsOverviewDetailsRecyclerView(Context context,
            IAttributeSet attrs,
            MvxAndroidBindingContext bindingContext,
            RoomsOverviewDetailsView roomsOverviewDetailsView)
            : base(context, attrs, 0, CreateRecyclerAdapter(context, bindingContext, roomsOverviewDetailsView))
        {
            ItemTemplateSelector = new RoomsOverviewDetailsTemplateSelector();
        }

        public ItemTouchHelper ItemTouchHelper { get; private set; }

        /// <summary>
        /// Static because the adapter is passed to the base constructor, before any instance member
        /// can be used.
        /// </summary>
        private static RoomsOverviewDetailsRecyclerAdapter CreateRecyclerAdapter(Context context,
            MvxAndroidBindingContext bindingContext,
            RoomsOverviewDetailsView roomsOverviewDetailsView)
        {
            // GetDimension already returns pixels scaled for the device's display metrics.
            var roomsOverviewDetailsHeaderHeight = context.Resources.GetDimension(Resource.Dimension.roomOverviewDetailsHeaderHeight);
            // ExtraHeaderHeight is taken as density-independent pixels, so for example 20 dp at a
            // density of 2.0 becomes 40 px.
            var extraHeightPixels = TypedValue.ApplyDimension(ComplexUnitType.Dip, (float)roomsOverviewDetailsView.ExtraHeaderHeight, context.Resources.DisplayMetrics);

            return new RoomsOverviewDetailsRecyclerAdapter(bindingContext, roomsOverviewDetailsView, roomsOverviewDetailsHeaderHeight, extraHeightPixels);
        }
    }
}
