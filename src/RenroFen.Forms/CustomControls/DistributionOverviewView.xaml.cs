/*
 * Shows an SKPicture on a SkiaSharp canvas, fitted and centred, and lets the user pan, pinch-zoom
 * and tap to reset the view. The gesture handlers only change the shared offset and zoom fields
 * through UpdateImageProperties, which requests a redraw. The paint handler then recomputes the
 * fit, clamps the offset so the picture stays in bounds, and draws. The pinch handler relies on
 * the canvas size and base matrix recorded by the most recent paint pass.
 */
using System;
using RenroFen.Forms.ResourceDictionaries;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace RenroFen.Forms.CustomControls
{
    public partial class DistributionOverviewView : ContentView
    {
        /// <summary>
        /// Its change callback forwards each new value to the CLR setter, which ignores null.
        /// </summary>
        public static readonly BindableProperty SvgPictureProperty = BindableProperty.Create(
            nameof(SvgPicture),
            typeof(SKPicture),
            typeof(DistributionOverviewView),
            default(SKPicture),
            BindingMode.OneWay,
            propertyChanged: OnSvgPictureChanged);

        /// <summary>
        /// Zoom limits relative to the fitted size, where 1 means the whole picture fits the
        /// canvas.
        /// </summary>
        private const float ConstantMinScale = 1f;
        private const float ConstantMaxScale = 8f;

        /// <summary>
        /// Canvas matrix after the fit transform but before the user zoom; the pinch handler
        /// subtracts its translation to measure the pinch point from the picture origin.
        /// </summary>
        private SKMatrix _canvasTranslateMatrix;
        private SKPicture _svgPicture;

        /// <summary>
        /// User zoom, multiplied on top of the fit scale during painting.
        /// </summary>
        private float _scale = ConstantMinScale;

        #region SnapshotValues

        /// <summary>
        /// Offsets at the start of a pan; TotalX and TotalY are cumulative since the pan began, so
        /// they are added to these values.
        /// </summary>
        private float _xGestureStart;
        private float _yGestureStart;
        /// <summary>
        /// Current pan offset in canvas pixels, clamped on every paint.
        /// </summary>
        private float _x;
        private float _y;
        private float _newScale = ConstantMinScale;
        private float _newX;
        private float _newY;
        /// <summary>
        /// Offset of the last pinch step that stayed within the maximum zoom.
        /// </summary>
        private float _lastValidX;
        private float _lastValidY;
        /// <summary>
        /// Canvas size in pixels, refreshed on each paint.
        /// </summary>
        private int _canvasWidth;
        private int _canvasHeight;

        #endregion

        public DistributionOverviewView()
        {
            this.InitializeComponent();

            this.canvasView.PaintSurface += this.OnCanvasViewPaintSurface;
        }

        public SKPicture SvgPicture
        {
            get => this._svgPicture;
            // A null value is ignored, so the current picture stays. A new picture resets zoom and
            // pan, and the redraw is posted to the main thread whichever thread set the value.
            set
            {
                if (value != null)
                {
                    this._svgPicture = value;
                    this._scale = ConstantMinScale;
                    this._x = 0;
                    this._y = 0;

                    Device.BeginInvokeOnMainThread(() => { this.canvasView.InvalidateSurface(); });
                }
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Binds this control's property to a property of the same name on the new binding
            // context.
            this.SetBinding(SvgPictureProperty, new Binding(nameof(this.SvgPicture)));
        }

        private static void OnSvgPictureChanged(
            BindableObject bindable,
            object oldValue,
            object newValue)
            => (bindable as DistributionOverviewView).SvgPicture = (SKPicture) newValue;

        private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            if (this._svgPicture == null)
                return;

            // Only Started and Running are handled, so when the pan ends the offset stays where
            // the last Running update left it.
            switch (e.StatusType)
            {
                case GestureStatus.Started:
                    this._xGestureStart = this._x;
                    this._yGestureStart = this._y;
                    break;

                case GestureStatus.Running:
                    var x = e.TotalX + this._xGestureStart;
                    var y = e.TotalY + this._yGestureStart;
                    this.UpdateImageProperties((float) x, (float) y);
                    break;
            }
        }

        private void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (this._svgPicture == null)
                return;

            switch (e.Status)
            {
                case GestureStatus.Running:
                    // ScaleOrigin is proportional from 0 to 1. It is converted here to a point in
                    // canvas pixels.
                    var pinchX = (float) (e.ScaleOrigin.X * this._canvasWidth);
                    var pinchY = (float) (e.ScaleOrigin.Y * this._canvasHeight);
                    // Multiplying makes successive Running updates compound, so scaleDelta equals
                    // e.Scale.
                    this._newScale =  this._scale * (float) e.Scale;
                    var scaleDelta = this._newScale / this._scale;
                    var vertexX = pinchX - this._canvasTranslateMatrix.TransX;
                    var vertexY = pinchY - this._canvasTranslateMatrix.TransY;
                    // This keeps the pinch point fixed on screen. For example, with vertexX 300,
                    // _x 0 and scaleDelta 1.5, _newX is 300 - 1.5 * 300 = -150.
                    this._newX = vertexX - scaleDelta * (vertexX - this._x);
                    this._newY = vertexY - scaleDelta * (vertexY - this._y);

                    // A step that would exceed the maximum is not applied, and _scale keeps its
                    // last in-range value.
                    if (this._newScale <= ConstantMaxScale)
                    {
                        this.UpdateImageProperties(this._newX, this._newY, this._newScale);
                        this._lastValidX = _newX;
                        this._lastValidY = _newY;
                    }

                    break;

                // When the gesture ends, a zoom below the minimum snaps back to the fitted,
                // centred view. Otherwise any positive offset is pulled back to 0.
                case GestureStatus.Completed:
                    if (this._scale > ConstantMaxScale)
                    {
                        this.UpdateImageProperties(this._lastValidX, this._lastValidY, ConstantMaxScale);
                    }
                    else if (this._scale < ConstantMinScale)
                    {
                        this.UpdateImageProperties(0, 0, ConstantMinScale);
                    }
                    else if (this._newX > 0 || this._newY > 0)
                    {
                        this._newX = Math.Min(0, this._newX);
                        this._newY = Math.Min(0, this._newY);

                        this.UpdateImageProperties(this._newX, this._newY, this._newScale);
                    }

                    break;
            }
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (this._svgPicture == null)
                return;

            // A tap restores the fitted view with no pan.
            this.UpdateImageProperties(0, 0, ConstantMinScale);
        }

        private void UpdateImageProperties(
            float x,
            float y,
            float? newScale = null)
        {
            this._x = x;
            this._y = y;
            // A null newScale keeps the current zoom.
            this._scale = newScale ?? this._scale;

            this.canvasView.InvalidateSurface();
        }

        private void OnCanvasViewPaintSurface(
            object sender,
            SKPaintSurfaceEventArgs args)
        {
            var info = args.Info;
            this._canvasWidth = info.Width;
            this._canvasHeight = info.Height;
            var surface = args.Surface;
            var canvas = surface.Canvas;

            if (this.SvgPicture == null)
                return;

            // Fit scale is the smaller axis ratio. For a 1000x500 canvas and a 200x200 picture,
            // scaleX is 5 and scaleY is 2.5, so the picture is drawn at 500x500. A zero-sized axis
            // leaves its ratio at 0, which makes the fit scale 0.
            double scaleX = 0, scaleY = 0;
            var rect = this.SvgPicture.CullRect;
            var picWidth = rect.Width;
            var picHeight = rect.Height;

            if (picWidth != 0)
            {
                scaleX = this._canvasWidth / picWidth;
            }

            if (picHeight != 0)
            {
                scaleY = this._canvasHeight / picHeight;
            }

            var scale = (float) Math.Min(scaleX, scaleY);
            canvas.Clear();
            canvas.Translate(this._canvasWidth / 2f, this._canvasHeight / 2f);
            canvas.Scale(scale);
            canvas.Translate(-picWidth / 2, -picHeight / 2);
            // Recorded before the user zoom is applied, because the pinch handler needs the matrix
            // without the zoom.
            this._canvasTranslateMatrix = canvas.TotalMatrix;

            canvas.Scale(this._scale);

            // If the zoomed picture is narrower than the canvas, the offset is limited to plus or
            // minus the current translation. Otherwise it is clamped so the left edge cannot move
            // right of 0 and the right edge cannot move inside the canvas width.
            if (this._canvasWidth >= picWidth * scale * this._scale)
            {
                // limit x left and x right                
                this._x = (float) ((double) this._x).Clamp(-canvas.TotalMatrix.TransX, canvas.TotalMatrix.TransX);
            }
            else
            {
                // limit x left and x right
                this._x = (float) ((double) this._x).Clamp(
                          this._canvasWidth - (picWidth * scale) * this._scale - canvas.TotalMatrix.TransX,
                          -canvas.TotalMatrix.TransX);
            }

            // The same rule applies vertically, using the canvas and picture heights.
            if (this._canvasHeight >= picHeight * scale * this._scale)
            {
                // limit y top and y bottom
                this._y = (float) ((double) this._y).Clamp(-canvas.TotalMatrix.TransY, canvas.TotalMatrix.TransY);
            }
            else
            {
                // limit y top and y bottom
                this._y = (float) ((double) this._y).Clamp(
                          this._canvasHeight - (picHeight * scale) * this._scale - canvas.TotalMatrix.TransY,
                          -canvas.TotalMatrix.TransY);
            }

            // The translation is applied in picture units under the current canvas scale, so pixel
            // offsets are divided by it. With a total scale of 5, an _x of -100 becomes -20 units,
            // which moves the picture 100 pixels.
            var xAccelerated = this._x / canvas.TotalMatrix.ScaleX;
            var yAccelerated = this._y / canvas.TotalMatrix.ScaleY;
            var matrix = SKMatrix.CreateTranslation(xAccelerated, yAccelerated);

            using (var paint = new SKPaint())
            {
                try
                {
                    // If drawing throws, the exception is swallowed and the canvas stays cleared
                    // for this frame.
                    canvas.DrawPicture(this.SvgPicture, ref matrix, paint);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }
    }
}
