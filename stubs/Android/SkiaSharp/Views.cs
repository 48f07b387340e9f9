// Stand-in for SkiaSharp.Views.Android (Android is not on this machine): a canvas view that, when
// invalidated, raises PaintSurface with a SkiaSharp surface of its size (at least one pixel).
using System;
using Android.Content;
using Android.Util;

namespace SkiaSharp.Views.Android
{
	public class SKPaintSurfaceEventArgs : EventArgs
	{
		public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
		{
			Surface = surface;
			Info = info;
		}

		public SKSurface Surface { get; }
		public SKImageInfo Info { get; }
	}

	public class SKCanvasView : global::Android.Views.View
	{
		public SKCanvasView(Context context) : base(context) { }
		public SKCanvasView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

		/// <summary>Paints now: the handlers draw on a surface of the view's size.</summary>
		public new void Invalidate()
		{
			var info = new SKImageInfo(Math.Max(Width, 1), Math.Max(Height, 1));
			using (var surface = SKSurface.Create(info))
				OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
		}

		protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e) => PaintSurface?.Invoke(this, e);
	}
}
