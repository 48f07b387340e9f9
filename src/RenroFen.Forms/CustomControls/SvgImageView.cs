/*
 * Draws SVG markup held in a bindable string onto a SkiaSharp canvas, stretched to fill the view.
 * Setting SvgContent triggers a property-changed callback that invalidates the surface, so the
 * next paint reparses the string and redraws it. No parsed picture is kept between paints.
 */
using System.IO;
using System.Text;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Svg.Skia;
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    public class SvgImageView : SKCanvasView
    {
        public static readonly BindableProperty SvgContentProperty = BindableProperty.Create(nameof(SvgContent), typeof(string), typeof(SvgImageView), default(string), BindingMode.OneWay, null, OnSvgContentChanged);

        public string SvgContent
        {
            get => (string)GetValue(SvgContentProperty);
            set => SetValue(SvgContentProperty, value);
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs args)
        {
            var canvas = args.Surface.Canvas;
            // Clearing first means that a null SvgContent leaves an empty surface rather than the
            // previous drawing.
            canvas.Clear();

            if (SvgContent != null)
            {
                using (var svg = new SKSvg())
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(SvgContent)))
                {
                    // The markup is parsed again on every paint, so each redraw costs a full
                    // parse.
                    svg.Load(stream);

                    // The x and y scales are computed separately, so the aspect ratio is not kept.
                    // For example, a 200×100 canvas and a 50×50 picture give scaleX 4 and scaleY
                    // 2.
                    float scaleX = args.Info.Width / svg.Picture.CullRect.Width;
                    float scaleY = args.Info.Height / svg.Picture.CullRect.Height;

                    var matrix = SKMatrix.CreateScale(scaleX, scaleY);

                    using (var paint = new SKPaint())
                    {
                        canvas.DrawPicture(svg.Picture, ref matrix, paint);
                    }
                }
            }
        }

        private static void OnSvgContentChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var svgImageView = bindable as SvgImageView;
            // Invalidating only schedules a repaint, and OnPaintSurface then reads the new value.
            svgImageView.InvalidateSurface();
        }
    }
}
