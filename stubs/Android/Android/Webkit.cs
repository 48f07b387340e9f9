// Stand-in for Mono.Android's Android.Webkit (Android is not on this machine): a web view that keeps
// its history and tells its client that each page started and finished loading; no page is fetched or
// drawn.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
	public class WebSettings : Java.Lang.Object
	{
		public bool JavaScriptEnabled { get; set; }
		/// <summary>
		/// A fixed string in this stub; on a device the default user agent comes from the installed
		/// WebView and names the device and its version.
		/// </summary>
		public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 13) stand-in";
		public bool SupportMultipleWindows { get; private set; }
		public void SetSupportMultipleWindows(bool support) => SupportMultipleWindows = support;
	}

	public interface IWebResourceRequest : IJavaObject
	{
		Android.Net.Uri Url { get; }
		string Method { get; }
	}

	public interface IDownloadListener : IJavaObject
	{
		void OnDownloadStart(string url, string userAgent, string contentDisposition, string mimetype, long contentLength);
	}

	public class WebViewClient : Java.Lang.Object
	{
		public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
		public virtual void OnPageFinished(WebView view, string url) { }
		public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;
	}

	public class WebView : ViewGroup
	{
		readonly List<string> _history = new List<string>();
		int _index = -1;
		WebViewClient _client;

		public WebView(Context context) : base(context) { }
		public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public WebSettings Settings { get; } = new WebSettings();
		public string Url => _index >= 0 ? _history[_index] : null;
		/// <summary>No page is fetched, so the title is the address, as a browser shows it for an untitled page.</summary>
		public string Title => Url;
		public IDownloadListener DownloadListener { get; private set; }
		public byte[] LastPostData { get; private set; }

		public void SetWebViewClient(WebViewClient client) => _client = client;
		public void SetDownloadListener(IDownloadListener listener) => DownloadListener = listener;

		public void LoadUrl(string url)
		{
			if (_client != null && _client.ShouldOverrideUrlLoading(this, new Request(url, "GET")))
				return;
			Navigate(url);
		}

		public void PostUrl(string url, byte[] postData)
		{
			LastPostData = postData;
			Navigate(url);
		}

		public bool CanGoBack() => _index > 0;
		public bool CanGoForward() => _index < _history.Count - 1;

		public void GoBack()
		{
			if (CanGoBack())
				Show(--_index);
		}

		public void GoForward()
		{
			if (CanGoForward())
				Show(++_index);
		}

		public void ClearHistory()
		{
			if (_index < 0)
				return;
			var current = _history[_index];
			_history.Clear();
			_history.Add(current);
			_index = 0;
		}

		/// <summary>
		/// Empty in this stub, which fetches nothing; Android's StopLoading halts the page load in
		/// progress.
		/// </summary>
		public void StopLoading() { }

		void Navigate(string url)
		{
			if (_index < _history.Count - 1)
				_history.RemoveRange(_index + 1, _history.Count - _index - 1);
			_history.Add(url);
			Show(++_index);
		}

		void Show(int index)
		{
			if (index < 0)
				return;
			var url = _history[index];
			_client?.OnPageStarted(this, url, null);
			if (Url == url)
				_client?.OnPageFinished(this, url);
		}

		sealed class Request : Java.Lang.Object, IWebResourceRequest
		{
			public Request(string url, string method)
			{
				Url = Android.Net.Uri.Parse(url);
				Method = method;
			}

			public Android.Net.Uri Url { get; }
			public string Method { get; }
		}
	}
}
