// Stand-in for FFImageLoading's Android views (Android is not on this machine): image views that
// FFImageLoading's ImageService loads into, and the SVG data resolver; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Android.Util;
using FFImageLoading.Work;

namespace FFImageLoading.Views
{
	public class ImageViewAsync : global::Android.Widget.ImageView
	{
		public ImageViewAsync(Context context) : base(context) { }
		public ImageViewAsync(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ImageViewAsync(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
		protected ImageViewAsync(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		/// <summary>Cancels the image work running for this view.</summary>
		public void CancelLoading() => ImageService.Instance.CancelWorkForView(this);
	}
}

namespace FFImageLoading.Cross
{
	public class MvxSvgCachedImageView : FFImageLoading.Views.ImageViewAsync
	{
		public MvxSvgCachedImageView(Context context) : base(context) { }
		public MvxSvgCachedImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public void Cancel() => CancelLoading();
	}
}

namespace FFImageLoading.Svg.Platform
{
	/// <summary>Resolves SVG data for an image of the given size. SVG is not rasterised here (nothing is
	/// drawn); the resolver hands on the source, with the replacements of the map applied to its text.</summary>
	public class SvgDataResolver : IDataResolver
	{
		public SvgDataResolver(int vectorWidth = 0, int vectorHeight = 0, bool useDipUnits = true, Dictionary<string, string> replaceStringMap = null)
		{
			VectorWidth = vectorWidth;
			VectorHeight = vectorHeight;
			UseDipUnits = useDipUnits;
			ReplaceStringMap = replaceStringMap;
		}

		public int VectorWidth { get; }
		public int VectorHeight { get; }
		public bool UseDipUnits { get; }
		public Dictionary<string, string> ReplaceStringMap { get; set; }

		public async Task<Stream> Resolve(string identifier, TaskParameter parameters, CancellationToken token)
		{
			var source = await parameters.OpenSourceAsync(token).ConfigureAwait(false);
			if (ReplaceStringMap == null || ReplaceStringMap.Count == 0)
				return source;
			string text;
			using (var reader = new StreamReader(source))
				text = await reader.ReadToEndAsync().ConfigureAwait(false);
			foreach (var pair in ReplaceStringMap)
				text = text.Replace(pair.Key, pair.Value);
			return new MemoryStream(System.Text.Encoding.UTF8.GetBytes(text));
		}
	}
}
