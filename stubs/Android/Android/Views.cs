// Stand-in for Mono.Android's Android.Views (Android is not on this machine): views that hold their
// properties and raise their events when a driver asks; nothing is measured or drawn.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
		Gone = 8,
	}

	[Flags]
	public enum SoftInput
	{
		StateUnspecified = 0x0,
		StateHidden = 0x2,
		StateAlwaysHidden = 0x3,
		StateVisible = 0x4,
		AdjustUnspecified = 0x0,
		AdjustResize = 0x10,
		AdjustPan = 0x20,
		AdjustNothing = 0x30,
	}

	/// <summary>Finds the one view of an id: made on the first ask, of the class its layout names when
	/// that class is of the asked type, else of the asked type, and kept.</summary>
	static class ViewLookup
	{
		public static T Find<T>(Dictionary<int, View> views, Context context, int id, Layout layout) where T : View
		{
			if (views.TryGetValue(id, out var view) && view is T found)
				return found;
			var type = typeof(T);
			if (layout != null && layout.ViewClasses.TryGetValue(id, out var className))
			{
				var named = Layout.FindClass(className);
				if (named != null && type.IsAssignableFrom(named) && !named.IsAbstract)
					type = named;
			}
			var made = (T)Layout.Create(type, context);
			made.Id = id;
			// Inflation gives every view its own layout parameters.
			made.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			views[id] = made;
			return made;
		}
	}

	public class View : Java.Lang.Object
	{
		readonly Dictionary<int, View> _views = new Dictionary<int, View>();

		public View(Context context) { Context = context; }
		public View(Context context, IAttributeSet attrs) : this(context) { }
		public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context) { }
		protected View(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public Context Context { get; }
		public Android.Content.Res.Resources Resources => Context?.Resources ?? Android.Content.Res.Resources.System;
		public int Id { get; set; }
		public object Tag { get; set; }
		public virtual ViewStates Visibility { get; set; }
		public virtual bool Enabled { get; set; } = true;
		public bool Clickable { get; set; }
		public bool LongClickable { get; set; }
		public bool IsFocused { get; private set; }
		public string ContentDescription { get; set; }
		public bool Focusable { get; set; }
		public bool Selected { get; set; }
		public float Elevation { get; set; }
		public float TranslationX { get; set; }
		public float TranslationY { get; set; }
		public float ScaleX { get; set; } = 1;
		public float ScaleY { get; set; } = 1;
		public float Rotation { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		public int Left { get; set; }
		public int Top { get; set; }
		public int Right => Left + Width;
		public int Bottom => Top + Height;
		public bool HorizontalScrollBarEnabled { get; set; } = true;
		public bool NestedScrollingEnabled { get; set; }
		public ViewGroup.LayoutParams LayoutParameters { get; set; }
		public Drawable Background { get; set; }
		public IViewParent Parent { get; internal set; }
		public View RootView => Parent is View parent ? parent.RootView : this;
		public ViewTreeObserver ViewTreeObserver { get; } = new ViewTreeObserver();
		public bool IsAttachedToWindow { get; private set; }
		/// <summary>
		/// Always null here, unlike Android, which gives the window's token while the view is
		/// attached.
		/// </summary>
		public IBinder WindowToken => null;

		public event EventHandler Click;
		public event EventHandler<LongClickEventArgs> LongClick;
		public event EventHandler<TouchEventArgs> Touch;
		public event EventHandler<DragEventArgs> Drag;

		/// <summary>Raises Click as a tap would.</summary>
		public virtual bool PerformClick()
		{
			// A disabled view returns false without raising Click, unlike Android, whose
			// performClick calls the click listener whatever the enabled state.
			if (!Enabled)
				return false;
			Click?.Invoke(this, EventArgs.Empty);
			return Click != null;
		}

		public bool RaiseTouch(MotionEvent e)
		{
			// With a Touch handler, OnTouchEvent is skipped even when Handled ends false, unlike
			// Android's dispatch, which falls through to onTouchEvent when the listener returns
			// false.
			if (Touch == null)
				return OnTouchEvent(e);
			var args = new TouchEventArgs(true, e);
			Touch(this, args);
			return args.Handled;
		}


		public virtual bool OnTouchEvent(MotionEvent e) => false;
		public virtual bool DispatchTouchEvent(MotionEvent e) => RaiseTouch(e);

		/// <summary>The layout this view was inflated from, if any.</summary>
		public Layout Layout { get; internal set; }

		/// <summary>
		/// An id that has no view yet gets a new one, which is then kept, unlike Android, which
		/// searches the view's descendants and returns null when none matches.
		/// </summary>
		public T FindViewById<T>(int id) where T : View => id == Id && this is T self ? self : ViewLookup.Find<T>(_views, Context, id, Layout);
		public View FindViewById(int id) => FindViewById<View>(id);

		public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
		public void SetBackgroundResource(int resId) => Background = new ResourceDrawable(resId);
		public void SetBackgroundDrawable(Drawable drawable) => Background = drawable;
		public void SetOnTouchListener(IOnTouchListener listener) => Touch += (s, e) => e.Handled = listener.OnTouch(this, e.Event);
		public float GetX() => Left + TranslationX;
		public float GetY() => Top + TranslationY;
		public void Invalidate() { }
		public void RequestLayout() { }

		/// <summary>Nothing is laid out in a window: a view stands where its position puts it.</summary>
		public void GetLocationInWindow(int[] outLocation)
		{
			outLocation[0] = (int)GetX();
			outLocation[1] = (int)GetY();
		}

		public void GetDrawingRect(Rect outRect) => outRect.Set(0, 0, Width, Height);
		public virtual void Draw(Canvas canvas) => OnDraw(canvas);
		/// <summary>
		/// The action runs at once on the calling thread, unlike Android, which queues it to run
		/// later on the UI thread.
		/// </summary>
		public bool Post(Action action)
		{
			action();
			return true;
		}
		public bool PostDelayed(Action action, long delayMillis) => new Handler().PostDelayed(action, delayMillis);
		/// <summary>
		/// Does nothing, unlike Android, which calls OnMeasure with the given specs.
		/// </summary>
		public void Measure(int widthMeasureSpec, int heightMeasureSpec) { }
		/// <summary>
		/// Both return true and raise no drag events, unlike Android, which dispatches drag-started
		/// events to the views.
		/// </summary>
		public bool StartDragAndDrop(ClipData data, DragShadowBuilder shadowBuilder, Java.Lang.Object myLocalState, int flags) => true;
		public bool StartDrag(ClipData data, DragShadowBuilder shadowBuilder, Java.Lang.Object myLocalState, int flags) => true;
		/// <summary>No window is drawn: the visible frame is the whole stand-in screen.</summary>
		public void GetWindowVisibleDisplayFrame(Rect outRect)
			=> outRect.Set(0, 0, Context.Resources.DisplayMetrics.WidthPixels, Context.Resources.DisplayMetrics.HeightPixels);

		internal void Attach()
		{
			if (IsAttachedToWindow)
				return;
			IsAttachedToWindow = true;
			OnAttachedToWindow();
		}

		internal void Detach()
		{
			if (!IsAttachedToWindow)
				return;
			IsAttachedToWindow = false;
			OnDetachedFromWindow();
		}

		protected virtual void OnAttachedToWindow() { }
		protected virtual void OnDetachedFromWindow() { }
		protected virtual void OnDraw(Canvas canvas) { }
		protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) { }
		protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }
		protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }

		public interface IOnClickListener : IJavaObject
		{
			void OnClick(View v);
		}

		public interface IOnTouchListener : IJavaObject
		{
			bool OnTouch(View v, MotionEvent e);
		}

		public class LongClickEventArgs : EventArgs
		{
			public LongClickEventArgs(bool handled) { Handled = handled; }
			public bool Handled { get; set; }
		}

		public class TouchEventArgs : EventArgs
		{
			public TouchEventArgs(bool handled, MotionEvent e)
			{
				Handled = handled;
				Event = e;
			}
			public bool Handled { get; set; }
			public MotionEvent Event { get; }
		}

		public class DragEventArgs : EventArgs
		{
			public DragEventArgs(bool handled, DragEvent e)
			{
				Handled = handled;
				Event = e;
			}
			public bool Handled { get; set; }
			public DragEvent Event { get; }
		}

		public class DragShadowBuilder : Java.Lang.Object
		{
			public DragShadowBuilder() { }
			public DragShadowBuilder(View view) { View = view; }
			public View View { get; }
			public virtual void OnProvideShadowMetrics(Point outShadowSize, Point outShadowTouchPoint) { }
			public virtual void OnDrawShadow(Canvas canvas) { }
		}
	}


	public interface IViewParent : IJavaObject
	{
	}

	public class ViewGroup : View, IViewParent
	{
		readonly List<View> _children = new List<View>();

		public ViewGroup(Context context) : base(context) { }
		public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		protected ViewGroup(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public int ChildCount => _children.Count;
		public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

		public virtual void AddView(View child) => AddView(child, _children.Count);
		public virtual void AddView(View child, LayoutParams layoutParams)
		{
			child.LayoutParameters = layoutParams;
			AddView(child);
		}
		public virtual void AddView(View child, int index)
		{
			(child.Parent as ViewGroup)?.RemoveView(child);
			// A child that already has a parent is moved rather than rejected, as Android rejects
			// it with an exception. An index of -1 is clamped to 0 and so inserts first, whereas
			// Android appends for -1.
			_children.Insert(Math.Min(Math.Max(index, 0), _children.Count), child);
			child.Parent = this;
			if (IsAttachedToWindow)
				child.Attach();
		}
		public virtual void AddView(View child, int width, int height) => AddView(child, new LayoutParams(width, height));

		public virtual void RemoveView(View child)
		{
			if (_children.Remove(child))
			{
				child.Parent = null;
				child.Detach();
			}
		}

		public void SetClipChildren(bool clipChildren) { }
		public void SetClipToPadding(bool clipToPadding) { }

		protected override void OnAttachedToWindow()
		{
			base.OnAttachedToWindow();
			foreach (var child in _children.ToArray())
				child.Attach();
		}

		protected override void OnDetachedFromWindow()
		{
			foreach (var child in _children.ToArray())
				child.Detach();
			base.OnDetachedFromWindow();
		}

		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int WrapContent = -2;

			public LayoutParams(int width, int height)
			{
				Width = width;
				Height = height;
			}

			public LayoutParams(LayoutParams source) : this(source.Width, source.Height) { }

			public int Width { get; set; }
			public int Height { get; set; }
		}

		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams(int width, int height) : base(width, height) { }
			public MarginLayoutParams(LayoutParams source) : base(source) { }

		}
	}

	public class ViewTreeObserver : Java.Lang.Object
	{
		readonly List<IOnGlobalLayoutListener> _listeners = new List<IOnGlobalLayoutListener>();

		/// <summary>
		/// Listeners are only stored; nothing here calls OnGlobalLayout, unlike Android, which
		/// calls them after each layout pass.
		/// </summary>
		public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => _listeners.Add(listener);
		public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => _listeners.Remove(listener);

		public interface IOnGlobalLayoutListener : IJavaObject
		{
			void OnGlobalLayout();
		}
	}

	public enum DragAction
	{
		Started = 1,
		Location = 2,
		Drop = 3,
		Ended = 4,
		Entered = 5,
		Exited = 6,
	}

	public class DragEvent : Java.Lang.Object
	{
		public DragEvent(DragAction action, bool result = false, float x = 0, float y = 0)
		{
			Action = action;
			Result = result;
			X = x;
			Y = y;
		}

		public DragAction Action { get; }
		public bool Result { get; }
		public float X { get; }
		public float Y { get; }
		public float GetX() => X;
		public float GetY() => Y;
	}

	/// <summary>Inflating a layout gives a view group that keeps the layout; its views are found by id
	/// like an activity's.</summary>
	public class LayoutInflater : Java.Lang.Object
	{
		public LayoutInflater(Context context) { Context = context; }

		public Context Context { get; }

		public static LayoutInflater From(Context context) => new LayoutInflater(context);

		public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			// A layout inflated for a parent takes the parent's layout parameters, as Android gives it.
			var view = new InflatedLayout(Context, resource) { LayoutParameters = root == null ? null : new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) };
			if (attachToRoot && root != null)
			{
				root.AddView(view);
				return root;
			}
			return view;
		}
	}

	/// <summary>The root of an inflated layout.</summary>
	public class InflatedLayout : ViewGroup
	{
		public InflatedLayout(Context context, int layoutId) : base(context)
		{
			LayoutId = layoutId;
			Layout = Layout.Get(layoutId);
		}

		public int LayoutId { get; }
	}

	public class KeyEvent : Java.Lang.Object
	{

	}

	public enum MotionEventActions
	{
		Down = 0,
		Up = 1,
		Move = 2,
		Cancel = 3,
		Outside = 4,
		Mask = 255,
	}

	public sealed class MotionEvent : Java.Lang.Object
	{
		public MotionEvent(MotionEventActions action, float x, float y)
		{
			Action = action;
			RawX = x;
			RawY = y;
		}

		public MotionEventActions Action { get; }
		public float RawX { get; }
		public float RawY { get; }
		/// <summary>
		/// These give the raw position, whereas Android's GetX and GetY are relative to the view
		/// receiving the event.
		/// </summary>
		public float GetX() => RawX;
		public float GetY() => RawY;

	}

	public interface IMenuItem : IJavaObject
	{
		int ItemId { get; }
		IMenuItem SetIcon(int iconRes);
		IMenuItem SetTitle(string title);
	}

	public interface IMenu : IJavaObject
	{
		IMenuItem Add(int groupId, int itemId, int order, string title);
		IMenuItem FindItem(int id);
		int Size();
	}

	/// <summary>The menu of a navigation view: items with an id, a title and an icon.</summary>
	public class Menu : Java.Lang.Object, IMenu
	{
		readonly List<MenuItem> _items = new List<MenuItem>();

		public IReadOnlyList<MenuItem> Items => _items;

		public IMenuItem Add(int groupId, int itemId, int order, string title)
		{
			var item = new MenuItem(itemId, title);
			_items.Add(item);
			return item;
		}

		public IMenuItem FindItem(int id) => _items.Find(i => i.ItemId == id);

		public int Size() => _items.Count;
	}

	public class MenuItem : Java.Lang.Object, IMenuItem
	{
		public MenuItem(int itemId, string title)
		{
			ItemId = itemId;
			Title = title;
		}

		public int ItemId { get; }
		public string Title { get; private set; }
		public int IconRes { get; private set; }

		public IMenuItem SetIcon(int iconRes)
		{
			IconRes = iconRes;
			return this;
		}

		public IMenuItem SetTitle(string title)
		{
			Title = title;
			return this;
		}
	}

	[Flags]
	public enum WindowManagerFlags
	{
		KeepScreenOn = 0x80,
		Fullscreen = 0x400,
		Secure = 0x2000,
	}

	public class Window : Java.Lang.Object
	{
		public Window(Context context) { Context = context; }

		public Context Context { get; }
		public SoftInput SoftInputMode { get; private set; }
		public WindowManagerFlags Flags { get; private set; }
		public Drawable Background { get; private set; }
		public int LayoutWidth { get; private set; }
		public int LayoutHeight { get; private set; }
		public View DecorView => _decor ??= new FrameDecorView(Context);
		View _decor;

		public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
		public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
		public void SetBackgroundDrawable(Drawable drawable) => Background = drawable;
		public void SetLayout(int width, int height)
		{
			LayoutWidth = width;
			LayoutHeight = height;
		}

		class FrameDecorView : ViewGroup
		{
			public FrameDecorView(Context context) : base(context) { }
		}
	}

	public class GestureDetector : Java.Lang.Object
	{
		readonly IOnGestureListener _listener;

		public GestureDetector(Context context, IOnGestureListener listener) { _listener = listener; }
		public GestureDetector(IOnGestureListener listener) { _listener = listener; }

		public bool OnTouchEvent(MotionEvent e)
		{
			// Only Down and Up reach the listener, unlike Android's detector, which also reports
			// show-press, long-press, scroll and fling, and waits before confirming a single tap.
			if (e.Action == MotionEventActions.Down)
				return _listener.OnDown(e);
			if (e.Action == MotionEventActions.Up)
				return _listener.OnSingleTapUp(e);
			return false;
		}

		public interface IOnGestureListener : IJavaObject
		{
			bool OnDown(MotionEvent e);
			bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
			void OnLongPress(MotionEvent e);
			bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
			void OnShowPress(MotionEvent e);
			bool OnSingleTapUp(MotionEvent e);
		}

		public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
		{
			public virtual bool OnDown(MotionEvent e) => false;
			public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) => false;
			public virtual void OnLongPress(MotionEvent e) { }
			public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) => false;
			public virtual void OnShowPress(MotionEvent e) { }
			public virtual bool OnSingleTapUp(MotionEvent e) => false;
		}
	}

	public class ClipData : Java.Lang.Object
	{
		public ClipData(string label, string text)
		{
			Label = label;
			Text = text;
		}

		public string Label { get; }
		public string Text { get; }

	}
}

namespace Android.Views.InputMethods
{
	[Flags]
	public enum HideSoftInputFlags
	{
		None = 0,
		ImplicitOnly = 1,
		NotAlways = 2,
	}

	public enum ImeAction
	{
		Unspecified = 0,
		None = 1,
		Go = 2,
		Search = 3,
		Send = 4,
		Next = 5,
		Done = 6,
	}

	[Flags]
	public enum ShowFlags
	{
		Implicit = 1,
		Forced = 2,
	}

	/// <summary>The soft keyboard: it only records whether it is shown.</summary>
	public class InputMethodManager : Java.Lang.Object
	{
		public bool IsShown { get; private set; }

		public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
		{
			IsShown = false;
			return true;
		}

		public bool ShowSoftInput(View view, ShowFlags flags)
		{
			IsShown = true;
			return true;
		}

		public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) => IsShown = !IsShown;
	}
}

namespace Android.Views.Animations
{
	public class Animation : Java.Lang.Object
	{
		public long Duration { get; set; }
	}

}
