// Stand-in for Google's Material components for Android (Android is not on this machine): a bottom
// navigation view with its menu and selection, and tabs; nothing is drawn.
using System;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Google.Android.Material.BottomNavigation
{
	public class BottomNavigationView : global::Android.Widget.FrameLayout
	{
		readonly Menu _menu = new Menu();
		int _selectedItemId;

		public BottomNavigationView(Context context) : base(context) { }
		public BottomNavigationView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public IMenu Menu => _menu;

		/// <summary>Selecting an item raises NavigationItemSelected, as a tap on it would.</summary>
		public int SelectedItemId
		{
			get => _selectedItemId;
			set
			{
				var item = _menu.FindItem(value);
				if (item == null)
					return;
				_selectedItemId = value;
				NavigationItemSelected?.Invoke(this, new NavigationItemSelectedEventArgs(true, item));
			}
		}

		public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

		public class NavigationItemSelectedEventArgs : EventArgs
		{
			public NavigationItemSelectedEventArgs(bool handled, IMenuItem item)
			{
				Handled = handled;
				Item = item;
			}

			public bool Handled { get; set; }
			public IMenuItem Item { get; }
		}
	}
}

namespace Google.Android.Material.Tabs
{
	public class TabLayout : global::Android.Widget.FrameLayout
	{
		public TabLayout(Context context) : base(context) { }
		public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}
}

namespace Google.Android.Material.Snackbar
{
	/// <summary>A short message at the bottom of a view for a while. Shown lists the ones shown, for
	/// whoever drives the run; nothing is drawn.</summary>
	public class Snackbar : Java.Lang.Object
	{
		Snackbar(View parent, string text, int duration)
		{
			Parent = parent;
			Text = text;
			Duration = duration;
			View = new global::Android.Widget.FrameLayout(parent.Context);
		}

		public static System.Collections.Generic.IList<Snackbar> Shown { get; } = new System.Collections.Generic.List<Snackbar>();

		public View Parent { get; }
		/// <summary>The snackbar's own view; a tap on the snackbar is a click on it.</summary>
		public View View { get; }
		public string Text { get; }
		/// <summary>In milliseconds.</summary>
		public int Duration { get; }
		public bool IsShown { get; private set; }

		public static Snackbar Make(View view, string text, int duration) => new Snackbar(view, text, duration);

		public void Show()
		{
			IsShown = true;
			Shown.Add(this);
		}
	}
}
