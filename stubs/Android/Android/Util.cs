// Stand-in for Mono.Android's Android.Util (Android is not on this machine): log, sizes of a stand-in
// screen and attribute sets.
using System;
using Android.Runtime;

namespace Android.Util
{
	public interface IAttributeSet : IJavaObject
	{
	}

	/// <summary>A phone-sized screen at density 2 (no screen is drawn).</summary>
	public class DisplayMetrics : Java.Lang.Object
	{
		public float Density { get; set; } = 2;
		public float ScaledDensity { get; set; } = 2;
		public int DensityDpi { get; set; } = 320;
		public int WidthPixels { get; set; } = 1080;
		public int HeightPixels { get; set; } = 1920;
		public float Xdpi { get; set; } = 320;
	}

	public enum ComplexUnitType
	{
		Px = 0,
		Dip = 1,
		Sp = 2,
		Pt = 3,
		In = 4,
		Mm = 5,
	}

	public class TypedValue : Java.Lang.Object
	{
		public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
		{
			switch (unit)
			{
				case ComplexUnitType.Dip: return value * metrics.Density;
				case ComplexUnitType.Sp: return value * metrics.ScaledDensity;
				case ComplexUnitType.Pt: return value * metrics.Xdpi / 72f;
				case ComplexUnitType.In: return value * metrics.Xdpi;
				case ComplexUnitType.Mm: return value * metrics.Xdpi / 25.4f;
				default: return value;
			}
		}
	}

	/// <summary>Android's log, written to the standard error.</summary>
	public static class Log
	{
		/// <summary>
		/// Every level returns 0 here, unlike Android, whose Log methods return the number of bytes
		/// written; lines go to standard error instead of the device log.
		/// </summary>
		static int Write(string level, string tag, string message)
		{
			Console.Error.WriteLine($"{level}/{tag}: {message}");
			return 0;
		}

		public static int Debug(string tag, string msg) => Write("D", tag, msg);
		public static int Info(string tag, string msg) => Write("I", tag, msg);
		public static int Warn(string tag, string msg) => Write("W", tag, msg);
		public static int Error(string tag, string msg) => Write("E", tag, msg);
		public static int Verbose(string tag, string msg) => Write("V", tag, msg);
	}

	public class AndroidException : Java.Lang.Exception
	{
		public AndroidException() { }
		public AndroidException(string message) : base(message) { }
	}
}
