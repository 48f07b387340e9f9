// Stand-in for Mono.Android's Android.OS (Android is not on this machine): bundles, build facts and a
// handler that runs its work on the calling thread.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.OS
{
	/// <summary>A key-value store handed between activities and fragments.</summary>
	public class Bundle : Java.Lang.Object
	{
		readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public Bundle() { }
		public Bundle(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public ICollection<string> KeySet() => _values.Keys;
		public bool ContainsKey(string key) => _values.ContainsKey(key);
		public object Get(string key) => _values.TryGetValue(key, out var value) ? value : null;
		public void PutString(string key, string value) => _values[key] = value;
		public string GetString(string key) => Get(key) as string;
		public string GetString(string key, string defaultValue) => Get(key) as string ?? defaultValue;
		public void PutInt(string key, int value) => _values[key] = value;
		public void PutDouble(string key, double value) => _values[key] = value;
		public void PutBoolean(string key, bool value) => _values[key] = value;
		public void PutStringArrayList(string key, IList<string> value) => _values[key] = value;
		public IList<string> GetStringArrayList(string key) => Get(key) as IList<string>;
		internal void Put(string key, object value) => _values[key] = value;
	}

	public interface IBinder : IJavaObject
	{
	}

	public enum BuildVersionCodes
	{
		IceCreamSandwich = 14,
		Kitkat = 19,
		Lollipop = 21,
		M = 23,
		N = 24,
		O = 26,
		P = 28,
		Q = 29,
		R = 30,
		S = 31,
		Tiramisu = 33,
	}

	/// <summary>Facts about the device: a stand-in device of the newest version the app knows.</summary>
	public static class Build
	{
		public static string Manufacturer => "unknown";
		public static string Model => "stand-in";
		public static string Serial => "unknown";

		public static class VERSION
		{
			public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
			public static string Release => "13";
		}
	}

	public sealed class Looper : Java.Lang.Object
	{
		static readonly Looper Main = new Looper();
	}

	/// <summary>Posts work: nothing is drawn and there is one thread of the app, so work runs when posted
	/// (delayed work after its delay).</summary>
	public class Handler : Java.Lang.Object
	{
		public Handler() { }
		public Handler(Looper looper) { }

		public bool Post(Action action)
		{
			action();
			return true;
		}

		public bool PostDelayed(Action action, long delayMillis)
		{
			System.Threading.Tasks.Task.Delay(TimeSpan.FromMilliseconds(delayMillis)).ContinueWith(_ => action());
			return true;
		}
	}
}
