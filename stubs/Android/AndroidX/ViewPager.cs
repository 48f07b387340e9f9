// Stand-in for AndroidX.ViewPager (Android is not on this machine): a pager that shows one page of its
// adapter; a fragment pager's page is added to the fragment manager when it is shown.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.ViewPager.Widget
{
	public abstract class PagerAdapter : Java.Lang.Object
	{
		protected PagerAdapter() { }
		protected PagerAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public abstract int Count { get; }
	}

	public class ViewPager : ViewGroup
	{
		PagerAdapter _adapter;
		int _currentItem;

		public ViewPager(Context context) : base(context) { }
		public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public PagerAdapter Adapter
		{
			get => _adapter;
			set
			{
				_adapter = value;
				_currentItem = 0;
				ShowPage();
			}
		}

		/// <summary>The page shown; setting it shows that page, as a swipe would.</summary>
		public int CurrentItem
		{
			get => _currentItem;
			set
			{
				if (_adapter == null || value < 0 || value >= _adapter.Count)
					return;
				_currentItem = value;
				ShowPage();
			}
		}

		/// <summary>The fragment of the page shown, for a fragment pager.</summary>
		public AndroidX.Fragment.App.Fragment CurrentFragment { get; private set; }

		void ShowPage()
		{
			if (!(_adapter is AndroidX.Fragment.App.FragmentPagerAdapter pager) || pager.Count == 0)
				return;
			var transaction = pager.Manager.BeginTransaction();
			if (CurrentFragment != null)
				transaction.Remove(CurrentFragment);
			CurrentFragment = pager.GetItem(_currentItem);
			transaction.Add(Id, CurrentFragment).Commit();
		}
	}
}
