/*
 * Builds drag shadows that show the dragged view enlarged by 1.3 with a light grey outline, held
 * at its centre. OnProvideShadowMetrics sizes the shadow to match the scaled drawing that
 * OnDrawShadow produces.
 */
using Android.Graphics;
using Android.Views;

namespace RenroFen.Droid.Views.Helpers
{
    public class CustomDragShadowBuilder : View.DragShadowBuilder
    {
        private static float _scaleFactor = 1.3f;
        private Paint _shadowPaint;
        private Rect _shadowRect;

        public CustomDragShadowBuilder(View view) : base(view)
        {
            _shadowRect = new Rect();
            _shadowPaint = new Paint();
            _shadowPaint.Color = Color.LightGray;
            _shadowPaint.StrokeWidth = 4;
            _shadowPaint.SetStyle(Paint.Style.Stroke);
        }

        public override void OnProvideShadowMetrics(Point outShadowSize, Point outShadowTouchPoint)
        {
            var view = View;
            // A 100×40 view gives a 130×52 shadow, touched at (65, 26).
            var scaleWidth = (int) System.Math.Round(view.Width * _scaleFactor);
            var scaleHeight = (int) System.Math.Round(view.Height * _scaleFactor);
            outShadowSize.Set(scaleWidth, scaleHeight);
            outShadowTouchPoint.Set(scaleWidth / 2, scaleHeight / 2);
        }

        public override void OnDrawShadow(Canvas canvas)
        {
            // The canvas is scaled first, so both the view and the 4 px outline, drawn in unscaled
            // view coordinates, fill the enlarged shadow.
            canvas.Scale(_scaleFactor, _scaleFactor);
            View.GetDrawingRect(_shadowRect);
            View.Draw(canvas);
            canvas.DrawRect(_shadowRect, _shadowPaint);
        }
    }
}
