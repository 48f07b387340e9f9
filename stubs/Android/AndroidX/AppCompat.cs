// Stand-in for AndroidX.AppCompat (Android is not on this machine): the app-compat activity with its
// action bar and toolbar; nothing is drawn.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.AppCompat.App
{
	public class ActionBar : Java.Lang.Object
	{
		public bool IsShowing { get; private set; } = true;
		public string Title { get; set; }

		public void Hide() => IsShowing = false;
		public void Show() => IsShowing = true;
	}

	public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
	{
		readonly ActionBar _actionBar = new ActionBar();

		public AppCompatActivity() { }
		protected AppCompatActivity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		/// <summary>
		/// Never null in this stub; on Android it is null when the activity's theme has no action
		/// bar.
		/// </summary>
		public ActionBar SupportActionBar => _actionBar;
	}
}

namespace AndroidX.AppCompat.Widget
{
	public class Toolbar : ViewGroup
	{
		public Toolbar(Context context) : base(context) { }
		public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public string Title { get; set; }
	}

	public class ActivityChooserView : ViewGroup
	{
		public ActivityChooserView(Context context) : base(context) { }
	}
}
