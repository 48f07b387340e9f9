/*
 * Item holder for one rail product in a RecyclerView. MvvmCross bindings copy SvgContent,
 * NumberModule and IsPreequipped from a RailProductGroupModel, and each real change to SvgContent
 * or NumberModule resizes the item at 60 dp per module and repaints its SVG canvas. Paint and
 * long-click handlers are subscribed on attach and removed on detach. A click, or a call to
 * ComputeFirstProductXPosition, scrolls the parent RailRecyclerView to this item. A posted
 * callback then measures how far the item moved, forwards that distance to the list's OnScrolled,
 * and stores the item's final x in dp on the shared RailView.
 */
using System;
using System.IO;
using System.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using RenroFen.Droid.Converters;
using RenroFen.Forms.CustomControls;
using RenroFen.Models;
using SkiaSharp;
using SkiaSharp.Views.Android;
using Svg.Skia;
using Application = Android.App.Application;

namespace RenroFen.Droid.Renderers.RailView
{
    public class RailProductViewHolder : MvxRecyclerViewHolder
    {
        /// <summary>
        /// Shared Forms control passed in by the creator; receives the computed x positions and
        /// supplies the long-tap command.
        /// </summary>
        private readonly RenroFen.Forms.CustomControls.RailView _railView;
        private SKCanvasView _canvasView;
        private LinearLayout _railProduct;
        private string _svgContent;
        private decimal _numberModule;
        
        public RailProductViewHolder(View itemView, IMvxAndroidBindingContext context, RenroFen.Forms.CustomControls.RailView railView) : base(itemView, context)
        {
            _railView = railView;
            // Initialize must run first, because SetBindings binds the visibility of _canvasView
            // and SetVignette reads _railProduct.
            Initialize();
            SetBindings();
        }

        public string SvgContent
        {
            get => _svgContent;
            // SetVignette runs only when the value actually differs, so rebinding the same SVG
            // neither resizes nor repaints.
            set
            {
                if (_svgContent != value)
                {
                    _svgContent = value;
                    SetVignette();
                }
            }
        }

        public decimal NumberModule
        {
            get => _numberModule;
            set
            {
                if (_numberModule != value)
                {
                    _numberModule = value;
                    SetVignette();
                }
            }
        }

        public bool IsPreequipped { get; set; }

        public override void OnAttachedToWindow()
        {
            // Subscribing here and unsubscribing on detach keeps handlers from piling up when a
            // recycled holder is attached again.
            ItemView.LongClick += ItemView_LongClick;
            _canvasView.PaintSurface += OnCanvasView_PaintSurface;
            base.OnAttachedToWindow();
        }

        public override void OnDetachedFromWindow()
        {
            ItemView.LongClick -= ItemView_LongClick;
            _canvasView.PaintSurface -= OnCanvasView_PaintSurface;
            base.OnDetachedFromWindow();
        }

        public void ComputeFirstProductXPosition()
        {
            var parent = ItemView.Parent;
            // Does nothing when the item is not hosted directly in a RailRecyclerView.
            if (!(parent is RailRecyclerView railRecyclerView))
            {
                return;
            }
            var locationOnScreenBefore = new int[2];
            // The window x is captured before the scroll so the posted callback can work out the
            // displacement. Example: x of 300 before and 120 after gives a diff of 180, which is
            // passed as dx.
            ItemView.GetLocationInWindow(locationOnScreenBefore);
            railRecyclerView.ScrollToIndex(AdapterPosition);
            // Post defers the measurement to a later turn of the UI message queue, after the
            // scroll request has had a chance to be applied.
            ItemView.Post(() =>
            {
                var locationOnScreenAfter = new int[2];
                ItemView.GetLocationInWindow(locationOnScreenAfter);
                var diff = locationOnScreenBefore[0] - locationOnScreenAfter[0];
                railRecyclerView.OnScrolled(diff, 0);
                // Converts pixels to dp. At a density of 2.0, an x of 240 px is stored as 120.
                var scale = Application.Context.Resources.DisplayMetrics.Density;
                _railView.FirstProductXPosition = (int) (locationOnScreenAfter[0]/scale);
            });
        }

        protected override void Dispose(bool disposing)
        {
            // The Java peer is touched only while its handle is still live.
            if (_canvasView != null && _canvasView.Handle != IntPtr.Zero)
            {
                _canvasView.PaintSurface -= OnCanvasView_PaintSurface;
                _canvasView.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnItemViewClick(object sender, EventArgs e)
        {
            base.OnItemViewClick(sender, e);
            var railRecyclerView = ItemView.Parent as RailRecyclerView;
            // Marks this list as the one the user is interacting with before it scrolls.
            railRecyclerView.IsTheCurrentTouchedRailRecyclerView = true;
            var locationOnScreenBefore = new int[2];
            ItemView.GetLocationInWindow(locationOnScreenBefore);
            railRecyclerView.ScrollToIndex(AdapterPosition);
            ItemView.Post(() =>
            {
                var locationOnScreenAfter = new int[2];
                ItemView.GetLocationInWindow(locationOnScreenAfter);
                var diff = locationOnScreenBefore[0] - locationOnScreenAfter[0];
                railRecyclerView.OnScrolled(diff, 0);
                var scale = Application.Context.Resources.DisplayMetrics.Density;
                _railView.SelectedProductXPosition = (int) (locationOnScreenAfter[0]/scale);
            });
        }

        private void SetBindings()
        {
            var set = this.CreateBindingSet<RailProductViewHolder, RailProductGroupModel>();
            set.Bind(this).For(v => v.SvgContent).To(vm => vm.SvgContent);
            set.Bind(this).For(v => v.NumberModule).To(vm => vm.NumberModule);
            set.Bind(this).For(v => v.IsPreequipped).To(vm => vm.IsPreequipped);
            // Canvas visibility follows IsDragging through the converter, which receives true as
            // its parameter.
            set.Bind(_canvasView).For(v => v.Visibility).To(vm => vm.IsDragging).WithConversion<BoolToVisibilityValueConverter>(true);
            set.Apply();
        }

        private void SetVignette()
        {
            // When NumberModule is zero or negative the width is left unchanged, but a layout pass
            // is still requested.
            if (NumberModule > 0)
            {
                var imageParams = _railProduct.LayoutParameters;
                // Example: 2.5 modules give 150 dp, which is 450 px at a density of 3, written
                // back as the layout width.
                var width = 60f * (float)NumberModule;
                var widthInPixels = TypedValue.ApplyDimension(ComplexUnitType.Dip, width, ItemView.Context.Resources.DisplayMetrics);
                imageParams.Width = (int)Math.Round(widthInPixels);
                _railProduct.LayoutParameters = imageParams;
                _canvasView.Invalidate();
            }
            ItemView.RequestLayout();
        }

        private void Initialize()
        {
            _canvasView = ItemView.FindViewById<SKCanvasView>(Resource.Id.svgCanvasView);
            _railProduct = ItemView.FindViewById<LinearLayout>(Resource.Id.railProduct);
        }

        private void OnCanvasView_PaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            var canvas = args.Surface.Canvas;
            // Clearing first means a null SvgContent leaves a blank surface instead of the
            // previous drawing.
            canvas.Clear();
            if (SvgContent == null)
            {
                return;
            }
            // The SVG text is parsed again on every paint.
            using (var svg = new SKSvg())
            {
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(SvgContent)))
                {
                    svg.Load(stream);
                    // The scale is applied separately to each axis, so the picture is stretched to
                    // fill the surface. Example: a 50x50 cull rect on a 200x100 surface scales by
                    // 4 and 2.
                    var scaleWidth = args.Info.Width / svg.Picture.CullRect.Width;
                    var scaleHeight = args.Info.Height / svg.Picture.CullRect.Height;
                    var matrix = SKMatrix.CreateScale(scaleWidth, scaleHeight);
                    using (var paint = new SKPaint())
                    {
                        canvas.DrawPicture(svg.Picture, ref matrix, paint);
                    }
                }
            }
        }

        private void ItemView_LongClick(object sender, View.LongClickEventArgs e)
        {
            // The command runs only when the holder's DataContext is a RailProductGroupModel, and
            // that model is passed as the argument. A null command is skipped.
            if (DataContext is RailProductGroupModel product)
            {
                _railView.ItemLongTapCommand?.Execute(product);
            }
        }
    }
}
