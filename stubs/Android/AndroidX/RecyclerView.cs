// Stand-in for AndroidX.RecyclerView (Android is not on this machine): a recycler view that asks its
// adapter for one view holder per item and binds it, so holders exist for each position; scrolling and
// drawing are not done.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
	public class RecyclerView : ViewGroup
	{
		public const int ScrollStateIdle = 0;
		public const int NoPosition = -1;
		public const int Horizontal = 0;
		public const int Vertical = 1;

		readonly List<OnScrollListener> _scrollListeners = new List<OnScrollListener>();
		readonly List<ViewHolder> _holders = new List<ViewHolder>();
		Adapter _adapter;
		LayoutManager _layout;

		public RecyclerView(Context context) : base(context) { }
		public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public RecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
		protected RecyclerView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public bool HasFixedSize { get; set; }

		public virtual Adapter GetAdapter() => _adapter;

		public virtual void SetAdapter(Adapter adapter)
		{
			_adapter?.Detach(this);
			_adapter = adapter;
			_adapter?.Attach(this);
			Rebind();
		}

		public LayoutManager GetLayoutManager() => _layout;

		public virtual void SetLayoutManager(LayoutManager layout)
		{
			_layout = layout;
			if (layout != null)
				layout.RecyclerView = this;
		}

		public void AddOnScrollListener(OnScrollListener listener) => _scrollListeners.Add(listener);
		public void ClearOnScrollListeners() => _scrollListeners.Clear();

		/// <summary>Tells the view and its scroll listeners that the list moved by dx, dy, then settled; a zero scroll does nothing.</summary>
		public void ScrollBy(int dx, int dy)
		{
			if (dx == 0 && dy == 0)
				return;
			// Listeners get dx and dy as passed, with or without a layout manager, unlike
			// AndroidX, which scrolls only when a layout manager is set and reports the distance
			// it consumed.
			OnScrolled(dx, dy);
			foreach (var listener in _scrollListeners.ToArray())
				listener.OnScrolled(this, dx, dy);
			OnScrollStateChanged(ScrollStateIdle);
			foreach (var listener in _scrollListeners.ToArray())
				listener.OnScrollStateChanged(this, ScrollStateIdle);
		}

		public virtual void OnScrolled(int dx, int dy) { }
		public virtual void OnScrollStateChanged(int state) { }

		/// <summary>
		/// Does nothing in this stub, unlike AndroidX, which hands the position to the layout
		/// manager.
		/// </summary>
		public virtual void ScrollToPosition(int position) { }

		public ViewHolder FindViewHolderForAdapterPosition(int position)
			=> position >= 0 && position < _holders.Count ? _holders[position] : null;


		public int ComputeHorizontalScrollOffset() => _layout?.ComputeHorizontalScrollOffset(new State()) ?? 0;

		internal IReadOnlyList<ViewHolder> Holders => _holders;

		/// <summary>Makes and binds one holder per item of the adapter.</summary>
		internal void Rebind()
		{
			foreach (var holder in _holders)
				(holder.ItemView?.Parent as ViewGroup)?.RemoveView(holder.ItemView);
			_holders.Clear();
			if (_adapter == null)
				return;
			// Every item gets a holder, bound and added as a child at once, unlike AndroidX, which
			// creates and binds holders only for the items its layout manager lays out.
			for (var position = 0; position < _adapter.ItemCount; position++)
			{
				var holder = _adapter.OnCreateViewHolder(this, _adapter.GetItemViewType(position));
				holder.AdapterPosition = position;
				_adapter.OnBindViewHolder(holder, position);
				_holders.Add(holder);
				if (holder.ItemView != null && holder.ItemView.Parent == null)
					AddView(holder.ItemView);
			}
		}

		public abstract class Adapter : Java.Lang.Object
		{
			readonly List<RecyclerView> _views = new List<RecyclerView>();

			protected Adapter() { }
			protected Adapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

			public abstract int ItemCount { get; }
			public virtual int GetItemViewType(int position) => 0;
			public virtual long GetItemId(int position) => NoPosition;
			public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
			public abstract void OnBindViewHolder(ViewHolder holder, int position);
			public virtual void OnViewRecycled(ViewHolder holder) { }
			public virtual bool OnFailedToRecycleView(Java.Lang.Object holder) => false;
			public virtual void OnViewAttachedToWindow(Java.Lang.Object holder) { }
			public virtual void OnViewDetachedFromWindow(Java.Lang.Object holder) { }

			/// <summary>
			/// Rebuilds every holder at once, while AndroidX only marks the data changed and waits
			/// for the next layout.
			/// </summary>
			public void NotifyDataSetChanged() => Refresh();

			internal void Attach(RecyclerView view) => _views.Add(view);
			internal void Detach(RecyclerView view) => _views.Remove(view);

			void Refresh()
			{
				foreach (var view in _views.ToArray())
					view.Rebind();
			}
		}

		public abstract class ViewHolder : Java.Lang.Object
		{
			protected ViewHolder(View itemView) { ItemView = itemView; }
			protected ViewHolder(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

			public View ItemView { get; }
			public int AdapterPosition { get; internal set; } = NoPosition;
		}

		public abstract class OnScrollListener : Java.Lang.Object
		{
			protected OnScrollListener() { }
			protected OnScrollListener(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

			public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy) { }
			public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState) { }
		}

		public abstract class LayoutManager : Java.Lang.Object
		{
			protected LayoutManager() { }
			protected LayoutManager(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

			internal RecyclerView RecyclerView { get; set; }
			public bool AutoMeasureEnabled { get; set; }

			/// <summary>The item views laid out: one per item, as nothing scrolls off a screen here.</summary>
			public int ChildCount => RecyclerView?.Holders.Count ?? 0;
			public View GetChildAt(int index) => index >= 0 && index < ChildCount ? RecyclerView.Holders[index].ItemView : null;
			public int GetPosition(View view)
			{
				for (var i = 0; i < ChildCount; i++)
					if (RecyclerView.Holders[i].ItemView == view)
						return RecyclerView.Holders[i].AdapterPosition;
				return NoPosition;
			}
			public int ItemCount => RecyclerView?.GetAdapter()?.ItemCount ?? 0;
			public virtual bool CanScrollHorizontally() => false;
			public virtual bool CanScrollVertically() => true;
			public virtual void OnLayoutCompleted(State state) { }
			public virtual int ComputeHorizontalScrollOffset(State state) => 0;
			public virtual void ScrollToPosition(int position) { }
			/// <summary>
			/// Hands only the target to ScrollToPosition instead of running the scroller, as
			/// AndroidX does.
			/// </summary>
			public virtual void StartSmoothScroll(SmoothScroller smoothScroller) => ScrollToPosition(smoothScroller.TargetPosition);
		}

		public class State : Java.Lang.Object
		{
		}

		public abstract class SmoothScroller : Java.Lang.Object
		{
			public int TargetPosition { get; set; } = NoPosition;
		}

		public abstract class ItemDecoration : Java.Lang.Object
		{
		}
	}

	public class LinearLayoutManager : RecyclerView.LayoutManager
	{
		public const int Horizontal = 0;
		public const int Vertical = 1;

		public LinearLayoutManager(Context context) : this(context, Vertical, false) { }
		public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
		{
			Orientation = orientation;
			ReverseLayout = reverseLayout;
		}
		public LinearLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context) { }
		protected LinearLayoutManager(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public int Orientation { get; set; }
		public bool ReverseLayout { get; set; }

		public override bool CanScrollHorizontally() => Orientation == Horizontal;
		public override bool CanScrollVertically() => Orientation == Vertical;

		/// <summary>Nothing is laid out on a screen, so every item counts as shown.</summary>
		public int FindFirstCompletelyVisibleItemPosition() => ItemCount > 0 ? 0 : RecyclerView.NoPosition;
		public int FindLastCompletelyVisibleItemPosition() => ItemCount - 1;
		public virtual void ScrollToPositionWithOffset(int position, int offset) { }
	}

	public class GridLayoutManager : LinearLayoutManager
	{
		public GridLayoutManager(Context context, int spanCount) : base(context) { SpanCount = spanCount; }
		public GridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout) { SpanCount = spanCount; }

		public int SpanCount { get; set; }
	}

	public class LinearSmoothScroller : RecyclerView.SmoothScroller
	{
		public const int SnapToStart = -1;
		public const int SnapToEnd = 1;

		public LinearSmoothScroller(Context context) { }

		public virtual int CalculateDtToFit(int viewStart, int viewEnd, int boxStart, int boxEnd, int snapPreference)
		{
			if (snapPreference == SnapToStart)
				return boxStart - viewStart;
			if (snapPreference == SnapToEnd)
				return boxEnd - viewEnd;
			var toStart = boxStart - viewStart;
			if (toStart > 0)
				return toStart;
			var toEnd = boxEnd - viewEnd;
			return toEnd < 0 ? toEnd : 0;
		}

		/// <summary>Milliseconds to scroll one pixel: 25 ms per inch.</summary>
		protected virtual float CalculateSpeedPerPixel(DisplayMetrics displayMetrics) => 25f / displayMetrics.DensityDpi;
	}

	/// <summary>Drag and swipe of a recycler view's items; the driver moves items through the callback.</summary>
	public class ItemTouchHelper : RecyclerView.ItemDecoration
	{
		public const int Up = 1;
		public const int Down = 2;
		public const int Left = 4;
		public const int Right = 8;
		public const int Start = 16;
		public const int End = 32;

		public ItemTouchHelper(Callback callback) { TouchCallback = callback; }

		public Callback TouchCallback { get; }
		public RecyclerView RecyclerView { get; private set; }

		/// <summary>
		/// Only stores the view, unlike AndroidX, which also adds itself as a decoration and touch
		/// listener so drags and swipes can start.
		/// </summary>
		public void AttachToRecyclerView(RecyclerView recyclerView) => RecyclerView = recyclerView;

		public abstract class Callback : Java.Lang.Object
		{
			public virtual bool IsItemViewSwipeEnabled => true;
			public virtual bool IsLongPressDragEnabled => true;
			public abstract int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder);
			public abstract bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);
			public abstract void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction);
			public virtual void ClearView(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder) { }

			/// <summary>
			/// Leaves the low byte empty, unlike AndroidX, which also sets the swipe and drag
			/// directions there for the idle state.
			/// </summary>
			public static int MakeMovementFlags(int dragFlags, int swipeFlags) => swipeFlags << 8 | dragFlags << 16;
		}

		public abstract class SimpleCallback : Callback
		{
			protected SimpleCallback(int dragDirs, int swipeDirs)
			{
				DragDirs = dragDirs;
				SwipeDirs = swipeDirs;
			}

			public int DragDirs { get; }
			public int SwipeDirs { get; }

			public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder) => MakeMovementFlags(DragDirs, SwipeDirs);
		}
	}
}
