/*
 * Renders the Forms RailView on Android as a RelativeLayout holding one RailRecyclerView.
 * CreateView builds the recycler with a binding context whose inflater holder is this renderer,
 * then copies the element's items source and click command. Later property changes are forwarded
 * to the recycler. The items source and command are reassigned, a selected item is scrolled to and
 * clicked, and a first item is scrolled to and has its product position computed. The recycler is
 * disposed on window detach or element removal, and rebuilt on reattach while an element remains.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using RenroFen.Droid.Renderers.RailView;
using RenroFen.Forms.CustomControls;
using RenroFen.Models;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(RenroFen.Forms.CustomControls.RailView), typeof(RenroFen.Droid.Renderers.RailView.RailViewRenderer))]

namespace RenroFen.Droid.Renderers.RailView
{
    public class RailViewRenderer : ViewRenderer<RenroFen.Forms.CustomControls.RailView, RelativeLayout>,
        IMvxLayoutInflaterHolder
    {
        private RailRecyclerView _recyclerView;
        public RailViewRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Serves as the IMvxLayoutInflaterHolder passed to the binding context. The adapter reuses
        /// it for each cell's binding context.
        /// </summary>
        public LayoutInflater LayoutInflater
        {
            get { return (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService); }
        }

        protected override void OnElementChanged(ElementChangedEventArgs<RenroFen.Forms.CustomControls.RailView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                CreateView(e.NewElement);
            }

            // With the element removed, the detach logic runs, so the recycler is disposed and
            // unsubscribed from scroll messages.
            if (e.NewElement == null)
            {
                OnDetachedFromWindow();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // No recycler exists before CreateView or after a detach, so changes that arrive then
            // are ignored until the view is rebuilt.
            if (_recyclerView == null)
            {
                return;
            }

            if (e.PropertyName == RenroFen.Forms.CustomControls.RailView.ItemsSourceProperty.PropertyName)
            {
                //android view in detached from window will crush with exception if sender(formsRailView) is used then
                //so add a check to avoid it
                if (_recyclerView.Adapter != null && ((RailRecyclerViewAdapter)_recyclerView.Adapter).Handle !=
                    System.IntPtr.Zero)
                {
                    _recyclerView.ItemsSource = Element.ItemsSource;
                }
            }

            else if (e.PropertyName == RenroFen.Forms.CustomControls.RailView.ItemsSelectedCommandProperty.PropertyName)
            {
                _recyclerView.ItemClick = Element.ItemsSelectedCommand;
            }

            else if (e.PropertyName == RenroFen.Forms.CustomControls.RailView.SelectedItemProperty.PropertyName)
            {
                var productGroups = Element.ItemsSource as ProductGroupsOnRailModel;
                if (productGroups != null)
                {
                    var selectedProductGroup = Element.SelectedItem as RailProductGroupModel;
                    if (selectedProductGroup != null && productGroups != null && selectedProductGroup != null)
                    {
                        // Only items found in the ProductGroupsOnRailModel are acted on. A -1
                        // index leaves the rail untouched.
                        var index = productGroups.IndexOf(selectedProductGroup);
                        if (index >= 0)
                        {
                            //if we need to scroll
                            _recyclerView.ScrollToIndex(index);
                            // The click is posted so it runs after the scroll has laid out the
                            // target. If no holder exists for that position yet, nothing is
                            // clicked. For an off-screen index 7, ScrollToIndex(7) brings it in,
                            // then the posted lambda clicks its item view.
                            Post(() =>
                            {
                                var viewHolder = _recyclerView.FindViewHolderForAdapterPosition(index);
                                viewHolder?.ItemView?.PerformClick();
                            });
                        }
                    }
                }
            }
            else if (e.PropertyName == RenroFen.Forms.CustomControls.RailView.FirstItemProperty.PropertyName)
            {
                var productGroups = Element.ItemsSource as ProductGroupsOnRailModel;
                if (productGroups != null)
                {
                    var firstProductGroup = Element.FirstItem as RailProductGroupModel;
                    if (firstProductGroup != null && productGroups.Contains(firstProductGroup))
                    {
                        var index = productGroups.IndexOf(firstProductGroup);
                        if (index < 0)
                        {
                            return;
                        }

                        _recyclerView.ScrollToIndex(index);
                        // Posted for the same reason as the selection click, so the holder is
                        // looked up after layout.
                        Post(() =>
                        {
                            (_recyclerView.FindViewHolderForAdapterPosition(index) as RailProductViewHolder)?.ComputeFirstProductXPosition();
                        });
                    }
                }
            }
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            if (_recyclerView == null && Element != null)
            {
                // Rebuilds the recycler that an earlier detach disposed, when an element is still
                // attached to this renderer.
                CreateView(Element);
            }
        }

        protected override void OnDetachedFromWindow()
        {
            _recyclerView?.Dispose();
            // Clearing the field tells OnAttachedToWindow that a rebuild is needed, and makes
            // OnElementPropertyChanged skip updates in the meantime.
            _recyclerView = null;
            base.OnDetachedFromWindow();
        }

        private void CreateView(RenroFen.Forms.CustomControls.RailView newRailView)
        {
            var container = new RelativeLayout(Context);

            var bindingContext =
                new MvxAndroidBindingContext(Context, this, Element.BindingContext);
            _recyclerView = new RailRecyclerView(Context, null, bindingContext, newRailView);
            _recyclerView.ItemsSource = Element.ItemsSource;
            _recyclerView.ItemClick = Element.ItemsSelectedCommand;
            _recyclerView.HorizontalScrollBarEnabled = false;
            container.AddView(_recyclerView);

            SetNativeControl(container);

            // Right-to-left rails start at the last item. With five items, lastIndex is 4 and the
            // rail scrolls there, while one item gives 0 and no scroll.
            if (newRailView.IsRightToLeft)
            {
                var lastIndex = _recyclerView.GetAdapter().ItemCount - 1;
                if (lastIndex > 0)
                {
                    _recyclerView.ScrollToIndex(lastIndex);
                }
            }
        }
    }
}
