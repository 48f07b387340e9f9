// Stand-in for Mono.Android's Android.Graphics (Android is not on this machine): colours, geometry,
// bitmaps decoded, scaled and encoded through SkiaSharp, and drawables that keep what they were given;
// nothing is drawn.
using System;
using System.IO;
using Android.Runtime;
using SkiaSharp;

namespace Android.Graphics
{
	public struct Color
	{
		public Color(int argb) { _argb = argb; }
		public Color(int r, int g, int b) : this(255, r, g, b) { }
		public Color(int a, int r, int g, int b) { _argb = (a & 255) << 24 | (r & 255) << 16 | (g & 255) << 8 | (b & 255); }

		readonly int _argb;
		public byte A => (byte)(_argb >> 24);
		public byte R => (byte)(_argb >> 16);
		public byte G => (byte)(_argb >> 8);
		public byte B => (byte)_argb;

		public int ToArgb() => _argb;

		public static Color Rgb(int r, int g, int b) => new Color(r, g, b);
		/// <summary>
		/// Only hex text is parsed: a colour name such as "red" makes Convert.ToUInt32 throw
		/// FormatException, whereas Android accepts such names.
		/// </summary>
		public static Color ParseColor(string colorString)
		{
			var hex = colorString.TrimStart('#');
			var value = Convert.ToUInt32(hex, 16);
			return new Color(hex.Length <= 6 ? (int)(value | 0xFF000000) : (int)value);
		}

		public static implicit operator int(Color color) => color._argb;

		public static Color Transparent => new Color(0);
		public static Color Black => new Color(0, 0, 0);
		public static Color White => new Color(255, 255, 255);
		public static Color LightGray => new Color(211, 211, 211);
		public static Color Red => new Color(255, 0, 0);
	}

	public class Point : Java.Lang.Object
	{
		public Point() { }
		public Point(int x, int y) => Set(x, y);

		public int X { get; set; }
		public int Y { get; set; }

		public void Set(int x, int y)
		{
			X = x;
			Y = y;
		}
	}

	public class Rect : Java.Lang.Object
	{
		public Rect() { }
		public Rect(int left, int top, int right, int bottom) => Set(left, top, right, bottom);

		public int Left { get; set; }
		public int Top { get; set; }
		public int Right { get; set; }
		public int Bottom { get; set; }
		public int Width() => Right - Left;
		public int Height() => Bottom - Top;

		public void Set(int left, int top, int right, int bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}
	}

	public class Paint : Java.Lang.Object
	{
		public Paint() { }
		/// <summary>
		/// The flags are ignored here, so AntiAlias stays false, unlike Android, where
		/// PaintFlags.AntiAlias turns antialiasing on.
		/// </summary>
		public Paint(PaintFlags flags) { }

		public Color Color { get; set; }
		public Style StrokeStyle { get; private set; }
		public float StrokeWidth { get; set; }
		public float TextSize { get; set; }
		public bool AntiAlias { get; set; }

		public void SetStyle(Style style) => StrokeStyle = style;

		public class Style : Java.Lang.Object
		{
			Style(string name) { Name = name; }
			public string Name { get; }
			public static Style Fill { get; } = new Style("FILL");
			public static Style Stroke { get; } = new Style("STROKE");
		}
	}

	[Flags]
	public enum PaintFlags
	{
		AntiAlias = 1,
	}

	public class Canvas : Java.Lang.Object
	{
		public Canvas() { }
		public Canvas(Bitmap bitmap) { }

		/// <summary>
		/// Draws nothing and ignores its arguments, unlike Android, whose Canvas scales and paints
		/// into the bitmap it was made with.
		/// </summary>
		public void Scale(float sx, float sy) { }
		public void DrawRect(Rect rect, Paint paint) { }
	}

	/// <summary>A bitmap whose pixels are a SkiaSharp bitmap.</summary>
	public sealed class Bitmap : Java.Lang.Object
	{
		readonly SKBitmap _pixels;

		internal Bitmap(SKBitmap pixels) { _pixels = pixels; }

		public int Width => _pixels.Width;
		public int Height => _pixels.Height;
		public bool IsRecycled { get; private set; }

		public void Recycle()
		{
			IsRecycled = true;
			_pixels.Dispose();
		}

		public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
			=> new Bitmap(src._pixels.Resize(new SKImageInfo(dstWidth, dstHeight), new SKSamplingOptions(filter ? SKFilterMode.Linear : SKFilterMode.Nearest, SKMipmapMode.None)));

		/// <summary>Writes the pixels as a JPEG of the quality given.</summary>
		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			using (var image = SKImage.FromBitmap(_pixels))
			using (var data = image.Encode(SKEncodedImageFormat.Jpeg, quality))
			{
				if (data == null)
					return false;
				data.SaveTo(stream);
				return true;
			}
		}

		public sealed class CompressFormat : Java.Lang.Object
		{
			CompressFormat() { }
			public static CompressFormat Jpeg { get; } = new CompressFormat();
		}
	}

	public class BitmapFactory : Java.Lang.Object
	{
		/// <summary>Decodes the image file through SkiaSharp, scaled down by InSampleSize; with InJustDecodeBounds
		/// only its size is read. A file that is no image gives null and a size of -1.</summary>
		public static Bitmap DecodeFile(string pathName, Options opts = null)
		{
			using (var codec = File.Exists(pathName) ? SKCodec.Create(pathName) : null)
			{
				if (opts != null)
				{
					opts.OutWidth = codec?.Info.Width ?? -1;
					opts.OutHeight = codec?.Info.Height ?? -1;
				}
				if (codec == null || opts?.InJustDecodeBounds == true)
					return null;
				var pixels = SKBitmap.Decode(codec);
				// Any sample above 1 divides the size as it stands, unlike Android, which rounds
				// InSampleSize down to a power of two.
				var sample = Math.Max(opts?.InSampleSize ?? 1, 1);
				if (sample == 1)
					return new Bitmap(pixels);
				using (pixels)
					return new Bitmap(pixels.Resize(new SKImageInfo(Math.Max(pixels.Width / sample, 1), Math.Max(pixels.Height / sample, 1)), new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.None)));
			}
		}

		public class Options : Java.Lang.Object
		{
			public bool InJustDecodeBounds { get; set; }
			public bool InPurgeable { get; set; }
			public int InSampleSize { get; set; }
			public int OutWidth { get; set; }
			public int OutHeight { get; set; }
		}
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object
	{
		public Rect Bounds { get; private set; } = new Rect();

		public void SetBounds(int left, int top, int right, int bottom) => Bounds = new Rect(left, top, right, bottom);
		/// <summary>
		/// Draws nothing, unlike Android, where subclasses such as ColorDrawable paint into the
		/// canvas.
		/// </summary>
		public virtual void Draw(Canvas canvas) { }
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable(Color color) { Color = color; }
		public Color Color { get; set; }
	}

	/// <summary>A drawable named by its resource id.</summary>
	public class ResourceDrawable : Drawable
	{
		public ResourceDrawable(int resourceId) { ResourceId = resourceId; }
		public int ResourceId { get; }
	}

	public class GradientDrawable : Drawable
	{
		public GradientDrawable() { }
		public GradientDrawable(Orientation orientation, int[] colors)
		{
			GradientOrientation = orientation;
			Colors = colors;
		}

		public Orientation GradientOrientation { get; set; }
		public int[] Colors { get; private set; }
		public float CornerRadius { get; private set; }

		public float CenterX { get; private set; } = 0.5f;
		public float CenterY { get; private set; } = 0.5f;

		public void SetGradientCenter(float x, float y)
		{
			CenterX = x;
			CenterY = y;
		}

		public sealed class Orientation : Java.Lang.Object
		{
			Orientation(string name) { Name = name; }
			public string Name { get; }
			public static Orientation TopBottom { get; } = new Orientation("TOP_BOTTOM");
			public static Orientation BottomTop { get; } = new Orientation("BOTTOM_TOP");
			public static Orientation LeftRight { get; } = new Orientation("LEFT_RIGHT");
			public static Orientation RightLeft { get; } = new Orientation("RIGHT_LEFT");
			public static Orientation TlBr { get; } = new Orientation("TL_BR");
			public static Orientation TrBl { get; } = new Orientation("TR_BL");
			public static Orientation BlTr { get; } = new Orientation("BL_TR");
			public static Orientation BrTl { get; } = new Orientation("BR_TL");
		}
	}
}
