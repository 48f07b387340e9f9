// Stand-in for Mono.Android's Java.Util and Java.IO (Android is not on this machine): dates, locales,
// enum sets and files over the managed ones.
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.Runtime;

namespace Java.Util
{
	[Register("java/util/Date", DoNotGenerateAcw = true)]
	public class Date : Java.Lang.Object
	{
		public Date() : this(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()) { }
		public Date(long milliseconds) { Time = milliseconds; }
		public Date(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		/// <summary>Milliseconds since 1970-01-01T00:00Z.</summary>
		public long Time { get; set; }
	}

	[Register("java/util/Locale", DoNotGenerateAcw = true)]
	public sealed class Locale : Java.Lang.Object
	{
		Locale(CultureInfo culture) { Culture = culture; }

		public CultureInfo Culture { get; }
		public string Language => Culture.TwoLetterISOLanguageName;
		public string Country => Culture.Name.Contains("-") ? Culture.Name.Substring(Culture.Name.IndexOf('-') + 1) : string.Empty;

		public static Locale Default => new Locale(CultureInfo.CurrentCulture);

		public override string ToString() => Culture.Name.Replace('-', '_');
	}

	[Register("java/util/EnumSet", DoNotGenerateAcw = true)]
	public abstract class EnumSet : Java.Lang.Object
	{
		protected EnumSet(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
	}
}

namespace Java.IO
{
	/// <summary>A java.io.File over the managed file system.</summary>
	[Register("java/io/File", DoNotGenerateAcw = true)]
	public class File : Java.Lang.Object
	{
		public File(string pathname) { Path = pathname; }
		/// <summary>
		/// A null parent throws here, while java.io.File treats it as File(child).
		/// </summary>
		public File(File parent, string child) { Path = System.IO.Path.Combine(parent.Path, child); }

		public string Path { get; }
		public string AbsolutePath => System.IO.Path.GetFullPath(Path);
		public string Name => System.IO.Path.GetFileName(Path);

		public bool Exists() => System.IO.File.Exists(Path) || System.IO.Directory.Exists(Path);
		public bool IsDirectory => System.IO.Directory.Exists(Path);

		public bool Mkdirs()
		{
			if (Exists())
				return false;
			System.IO.Directory.CreateDirectory(Path);
			return true;
		}

		public bool Delete()
		{
			// A non-empty directory makes Directory.Delete throw IOException here, while
			// java.io.File.delete returns false.
			if (System.IO.Directory.Exists(Path))
				System.IO.Directory.Delete(Path);
			else if (System.IO.File.Exists(Path))
				System.IO.File.Delete(Path);
			else
				return false;
			return true;
		}

		public override string ToString() => Path;
	}
}
