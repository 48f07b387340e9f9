/*
 * Draws a horizontal stepped slider on a SkiaSharp canvas and writes the value under the thumb
 * back to the bound Data. Setting Data, or a call through its UpdateData callback, rebuilds a
 * table that maps track fractions to step values, along with the allowed start and end fractions.
 * Each paint then measures the canvas, clamps the last touch point to the allowed range, looks up
 * the value, stores it in Data.SelectedValue and draws the track, label and thumb. Touch handling
 * only records the position and asks for a repaint, so the value is chosen during painting.
 */
using System.Linq;
using RenroFen.Models;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ContentProperty("GenericSliderView")]
    public partial class GenericSliderView : ContentView
    {
        /// <summary>
        /// Layout sizes are in view units, and painting multiplies them by the device scale.
        /// </summary>
        private float _margin = 13f;
        private float _textY = 16f;
        private float _thumbY = 30f;
        private float _thumbSize = 10f;
        /// <summary>
        /// Last touch point in canvas pixels, or null until the first press, which leaves the thumb
        /// at the upper allowed end.
        /// </summary>
        private SKPoint? _location;
        /// <summary>
        /// Maps a track fraction to the step value selected when the thumb is at or below it. Keys
        /// are added in ascending order.
        /// </summary>
        private System.Collections.Generic.Dictionary<float, int> _stepsDictionary;
        private float _minAvailableXPercentage;
        private float _maxAvailableXPercentage;
        private static SKColor _mediumGreyColor = new SKColor(162, 162, 162);
        private static SKColor _smokeGreyColor = new SKColor(218, 218, 218);
        private static SKColor _lightBlueColor = new SKColor(0, 170, 225);
        /// <summary>
        /// Captured on first paint so that data changes can request a redraw; until then it is null
        /// and no redraw is requested.
        /// </summary>
        private SKCanvasView _skCanvasView;

        public GenericSliderView()
        {
            InitializeComponent();
        }

        public GenericSliderData Data
        {
            get => (GenericSliderData) GetValue(DataProperty);
            set => SetValue(DataProperty, value);
        }

        public static readonly BindableProperty DataProperty = BindableProperty.Create(
            "Data", typeof(GenericSliderData), typeof(GenericSliderView),
            propertyChanged: OnDataChangedPropertyChanged);

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        private static void OnDataChangedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((GenericSliderView)bindable).OnDataChanged();
        }

        private void OnDataChanged()
        {
            var value = Data;

            // Hooks itself up once so the data object can ask for a rebuild after its values
            // change.
            if (value != null && value.UpdateData == null)
            {
                value.UpdateData = OnDataChanged;
            }

            // Invalid ranges keep whatever table and fractions were built before, or none on first
            // use.
            if (value == null || value.Min < 0  || value.Max < 0
                || value.Step <= 0 || value.Max < value.Min)
            {
                return;
            }

            // An available bound outside Min..Max is reset, and the method returns without
            // rebuilding the table.
            if (value.MinAvailable < value.Min || value.MinAvailable > value.Max)
            {
                value.MinAvailable = value.Min;
                return;
            }

            if (value.MaxAvailable < value.Min || value.MaxAvailable > value.Max)
            {
                value.MaxAvailable = value.Max;
                return;
            }

            // Every bound is rounded up to a multiple of Step. For example, Min=3, Max=12, Step=5
            // gives min=5 and max=15.
            var min = (int)(System.Math.Ceiling((double)value.Min / value.Step) * value.Step);
            var max = (int)(System.Math.Ceiling((double)value.Max / value.Step) * value.Step);
            var minAvailable = (float)(System.Math.Ceiling((double)value.MinAvailable / value.Step) * value.Step);
            var maxAvailable = (float)(System.Math.Ceiling((double)value.MaxAvailable / value.Step) * value.Step);

            // These are the selectable start and end as fractions of the track. If min equals max,
            // a span of 1 is used so that everything sits at the start.
            var range = max > min ? max - min : 1;
            _minAvailableXPercentage = (minAvailable - min) / range;
            _maxAvailableXPercentage = (maxAvailable - min) / range;
            _stepsDictionary = new System.Collections.Generic.Dictionary<float, int>();

            // Each key sits at the midpoint to the next step, and Step/2 uses integer division;
            // the last key is exactly 1. For Min=0, Max=10, Step=5 the keys are 0.2→0, 0.7→5 and
            // 1→10.
            for (int i = min; i <= max; i += value.Step)
            {
                var percent = ((i == max ? i : i + value.Step / 2) - min) / (float)range;
                _stepsDictionary.Add(percent, i);
            }

            _skCanvasView?.InvalidateSurface();
        }

        private void OnPainting(object sender, SKPaintSurfaceEventArgs e)
        {
            if (Data == null)
            {
                return;
            }

            _skCanvasView = (SKCanvasView)sender;
            var surface = e.Surface;
            var canvas = surface.Canvas;

            canvas.Clear(SKColors.White);

            GetMetrics(canvas, out var scale, out var minX, out var maxX, out var minAvailableX, out var maxAvailableX, out var newX, out var step);

            // The whole track is drawn grey, the unavailable ends are drawn over it in a lighter
            // grey, and a blue segment runs from the lower allowed end to the thumb. Later draws
            // cover earlier ones.
            DrawLine(canvas, _mediumGreyColor, minX, maxX, scale);
            DrawLine(canvas, _smokeGreyColor, minX, minAvailableX, scale);
            DrawLine(canvas, _smokeGreyColor, maxAvailableX, maxX, scale);
            DrawLine(canvas, _lightBlueColor, minAvailableX, newX, scale);
            DrawText(canvas, newX, scale, step);
            DrawThumb(canvas, newX, scale);
        }

        private void GetMetrics(
            SKCanvas canvas, out float scale, out float minX, out float maxX, out float minAvailableX, out float maxAvailableX,
            out float newX, out int step)
        {
            // Converts view units to pixels. With a 600-pixel canvas and Width 300, scale is 2,
            // minX 16, maxX 584, leftX 26 and rightX 574.
            scale = canvas.DeviceClipBounds.Width / (float)Width;
            minX = (_margin - _thumbSize / 2) * scale;
            maxX = canvas.DeviceClipBounds.Width - minX;
            // With no touch yet, the thumb starts at the right end and is then clamped down to the
            // upper allowed end.
            newX = _location?.X ?? maxX;
            minAvailableX = _minAvailableXPercentage * (maxX - minX) + minX;
            maxAvailableX = _maxAvailableXPercentage * (maxX - minX) + minX;
            var leftX = _margin * scale;
            var rightX = canvas.DeviceClipBounds.Width - _margin * scale;

            // If the view is too narrow or the fractions give an inverted range, the largest step
            // value is selected and newX is left unclamped.
            if (leftX < 0 || rightX < 0 || minX < 0
                || maxX < 0 || minAvailableX < 0 || maxAvailableX < 0
                || leftX > rightX || minX > maxAvailableX || minAvailableX > maxAvailableX)
            {
                step = _stepsDictionary?.LastOrDefault().Value ?? 0;
                Data.SelectedValue = step;
                return;
            }

            // The position is clamped to the allowed range first and then to the margins, so the
            // margins win where they are tighter.
            if (newX > maxAvailableX)
            {
                newX = maxAvailableX;
            }

            if (newX < minAvailableX)
            {
                newX = minAvailableX;
            }

            if (newX > rightX)
            {
                newX = rightX;
            }

            if (newX < leftX)
            {
                newX = leftX;
            }

            // Writes the clamped point back so that the next paint starts from a valid position.
            // Before any touch, the point stays null.
            if (_location != null)
            {
                _location = new SKPoint(newX, 0);
            }

            // The value fraction is measured between the margins, not between minX and maxX.
            var percent = (newX - leftX) / (rightX - leftX);

            // Takes the first key at or above the fraction, so with the table above 0.5 gives 5
            // and 0.9 gives 10. An empty or missing table gives 0.
            step = _stepsDictionary?.FirstOrDefault(item => item.Key >= percent).Value ?? 0;
            Data.SelectedValue = step;
        }

        private void DrawText(SKCanvas canvas, float newX, float scale, int step)
        {
            var paint = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Fill,
                Color = _lightBlueColor,
                TextSize = 16 * scale,
                TextAlign = SKTextAlign.Center,
                FakeBoldText = true
            };

            // The label is centred on the thumb, with its baseline at the scaled _textY.
            canvas.DrawText(step.ToString(), newX, _textY * scale, paint);
        }

        private void DrawLine(SKCanvas canvas, SKColor color, float x1, float x2, float scale)
        {
            // The stroke width is in pixels and is not scaled.
            var paint = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Stroke,
                Color = color,
                StrokeWidth = 5 * 2
            };

            var path = new SKPath();
            path.MoveTo(x1, _thumbY * scale);
            path.LineTo(x2, _thumbY * scale);
            canvas.DrawPath(path, paint);
        }

        private void DrawThumb(SKCanvas canvas, float newX, float scale)
        {
            var paint = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Fill,
                Color = _lightBlueColor
            };

            // _thumbSize is the radius here, while GetMetrics offsets minX by only half of it.
            canvas.DrawCircle(newX, _thumbY * scale, _thumbSize * scale, paint);
        }

        private void OnTouch(object sender, SKTouchEventArgs e)
        {
            switch (e.ActionType)
            {
                case SKTouchAction.Pressed:
                    _location = e.Location;
                    break;
                case SKTouchAction.Moved:
                    _location = e.Location;
                    break;
                case SKTouchAction.Released:
                    break;
                case SKTouchAction.Cancelled:
                    break;
            }

            // Repaints only while a finger is down, because painting is what recomputes the value.
            if (e.InContact)
            {
                ((SKCanvasView)sender).InvalidateSurface();
            }

            // Marking the event handled keeps SkiaSharp sending Moved events after Pressed.
            e.Handled = true;
        }
    }
}
