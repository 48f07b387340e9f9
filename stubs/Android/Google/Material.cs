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
