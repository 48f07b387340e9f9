// Stand-in for Mono.Android's Android.Net (Android is not on this machine): URIs and the system proxy
// of a device that has none set.
using System;
using Android.Content;

namespace Android.Net
{
	public abstract class Uri : Java.Lang.Object
	{
		public abstract string Scheme { get; }
		public abstract string Path { get; }
		public abstract string Host { get; }

		public static Uri Parse(string uriString) => new StringUri(uriString);

		public static Uri FromParts(string scheme, string ssp, string fragment)
			=> new StringUri(scheme + ":" + ssp + (fragment == null ? string.Empty : "#" + fragment));

		public static Uri FromFile(Java.IO.File file) => new StringUri("file://" + file.AbsolutePath);

		public static string Encode(string s) => s == null ? null : System.Uri.EscapeDataString(s);

		sealed class StringUri : Uri
		{
			readonly string _text;
			readonly System.Uri _parsed;

			public StringUri(string text)
			{
				_text = text;
				System.Uri.TryCreate(text, UriKind.Absolute, out _parsed);
			}

			public override string Scheme => _parsed?.Scheme ?? (_text.Contains(":") ? _text.Substring(0, _text.IndexOf(':')) : null);
			public override string Path => _parsed?.AbsolutePath;
			public override string Host => _parsed?.Host;
			public override string ToString() => _text;
		}
	}

	/// <summary>No proxy is set on this device.</summary>
	public sealed class Proxy : Java.Lang.Object
	{
		public static string GetHost(Context context) => null;
		public static int GetPort(Context context) => -1;
	}
}
