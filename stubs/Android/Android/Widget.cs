// Stand-in for Mono.Android's Android.Widget (Android is not on this machine): widgets that hold their
// text, state and events; a driver reads them and raises their events. Nothing is drawn.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public enum Orientation
	{
		Horizontal = 0,
		Vertical = 1,
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context) { }
		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		protected FrameLayout(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public new class LayoutParams : ViewGroup.MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
		}
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context) { }
		public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		protected LinearLayout(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public Orientation Orientation { get; set; }

		public new class LayoutParams : ViewGroup.MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
		}
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context) { }
		public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		protected RelativeLayout(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public new class LayoutParams : ViewGroup.MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
		}
	}

	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context) : base(context) { }
		public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class TextView : View
	{
		string _text = string.Empty;

		public TextView(Context context) : base(context) { }
		public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		protected TextView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public virtual string Text
		{
			get => _text;
			set
			{
				var before = _text;
				_text = value ?? string.Empty;
				// Setting the same text raises no events in this stub, whereas Android's setText
				// notifies its text watchers even when the new text equals the old.
				if (before == _text)
					return;
				TextChanged?.Invoke(this, new TextChangedEventArgs(_text, 0, before.Length, _text.Length));
				AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(_text));
			}
		}

		Java.Lang.ICharSequence _formatted;

		/// <summary>Formatted text (such as Html.FromHtml's); the view shows it as its Text.</summary>
		public Java.Lang.ICharSequence TextFormatted
		{
			get => _formatted;
			set
			{
				_formatted = value;
				Text = value?.ToString();
			}
		}

		public string Hint { get; set; }
		public Color CurrentTextColor { get; private set; } = Color.Black;
		public ColorStateList TextColors { get; private set; }
		public float TextSize { get; set; } = 14;
		public InputTypes InputType { get; set; } = InputTypes.ClassText;
		public ITransformationMethod TransformationMethod { get; set; }
		public IMovementMethod MovementMethod { get; set; }
		public bool TextIsSelectable { get; private set; }
		public Color HighlightColor { get; private set; }

		public event EventHandler<TextChangedEventArgs> TextChanged;
		public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
		public event EventHandler<EditorActionEventArgs> EditorAction;

		/// <summary>
		/// The buffer type is ignored in this stub; Android uses it to choose whether the view
		/// keeps plain, spannable or editable text.
		/// </summary>
		public void SetText(string text, BufferType type) => Text = text;
		public void SetTextColor(Color color) => CurrentTextColor = color;
		public void SetTextColor(ColorStateList colors)
		{
			TextColors = colors;
			CurrentTextColor = new Color(colors.DefaultColor);
		}
		Drawable[] _compound = new Drawable[4];

		public void SetCompoundDrawables(Drawable left, Drawable top, Drawable right, Drawable bottom) => _compound = new[] { left, top, right, bottom };
		public Drawable[] GetCompoundDrawables() => (Drawable[])_compound.Clone();
		public void SetTextIsSelectable(bool selectable) => TextIsSelectable = selectable;
		public void SetHighlightColor(Color color) => HighlightColor = color;

		public enum BufferType
		{
			Normal = 0,
			Spannable = 1,
			Editable = 2,
		}

		public class EditorActionEventArgs : EventArgs
		{
			public EditorActionEventArgs(bool handled, Android.Views.InputMethods.ImeAction actionId, KeyEvent e)
			{
				Handled = handled;
				ActionId = actionId;
				Event = e;
			}

			public bool Handled { get; set; }
			public Android.Views.InputMethods.ImeAction ActionId { get; }
			public KeyEvent Event { get; }
		}
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context) { }
		public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		protected EditText(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public int SelectionStart { get; private set; }
		public int SelectionEnd { get; private set; }


		public void SelectAll()
		{
			SelectionStart = 0;
			SelectionEnd = Text.Length;
		}
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context) { }
		public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		protected Button(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
	}

	public abstract class CompoundButton : Button
	{
		bool _checked;

		protected CompoundButton(Context context) : base(context) { }
		protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected CompoundButton(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public virtual bool Checked
		{
			get => _checked;
			set
			{
				if (_checked == value)
					return;
				_checked = value;
				CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
			}
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public void Toggle() => Checked = !Checked;

		public override bool PerformClick()
		{
			if (Enabled)
				Toggle();
			return base.PerformClick();
		}

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
			public bool IsChecked { get; }
		}
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox(Context context) : base(context) { }
		public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class Switch : CompoundButton
	{
		public Switch(Context context) : base(context) { }
		public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class ToggleButton : CompoundButton
	{
		public ToggleButton(Context context) : base(context) { }
		public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class CheckedTextView : TextView
	{
		public CheckedTextView(Context context) : base(context) { }
		public CheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public bool Checked { get; set; }
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context) { }
		public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		protected ImageView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public Drawable Drawable { get; private set; }
		public Bitmap Bitmap { get; private set; }

		/// <summary>
		/// Only Bitmap is kept, so Drawable stays null in this stub; Android's setImageBitmap wraps
		/// the bitmap in a drawable that the view then returns as its drawable.
		/// </summary>
		public virtual void SetImageBitmap(Bitmap bitmap) => Bitmap = bitmap;
	}

	public class ImageButton : ImageView
	{
		public ImageButton(Context context) : base(context) { }
		public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class ProgressBar : View
	{
		public ProgressBar(Context context) : base(context) { }
		public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		protected ProgressBar(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public virtual int Progress { get; set; }
		public virtual int Max { get; set; } = 100;
	}

	public class SeekBar : ProgressBar
	{
		public SeekBar(Context context) : base(context) { }
		public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public override int Progress
		{
			get => base.Progress;
			set
			{
				base.Progress = value;
				// Raised on every set, even when the value is unchanged, and with no clamping to
				// 0..Max; Android clamps progress into that range and calls its listener only when
				// the value actually changes.
				ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, value, false));
			}
		}

		public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

		public class ProgressChangedEventArgs : EventArgs
		{
			public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser)
			{
				SeekBar = seekBar;
				Progress = progress;
				FromUser = fromUser;
			}

			public SeekBar SeekBar { get; }
			public int Progress { get; }
			public bool FromUser { get; }
		}
	}

	public interface IAdapter : IJavaObject
	{
		int Count { get; }
	}

	public interface IListAdapter : IAdapter
	{
	}

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
	{
		protected BaseAdapter() { }
		protected BaseAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem(int position);
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);
		/// <summary>
		/// Empty in this stub; Android tells the adapter's registered observers, such as the list
		/// view showing it, that the data changed so they refresh.
		/// </summary>
		public void NotifyDataSetChanged() { }
	}

	public abstract class AdapterView : ViewGroup
	{
		protected AdapterView(Context context) : base(context) { }
		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected AdapterView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public event EventHandler<ItemClickEventArgs> ItemClick;

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
			{
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}
	}

	public class ListView : AdapterView
	{
		public ListView(Context context) : base(context) { }
		public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected ListView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public virtual IListAdapter Adapter { get; set; }
		public Drawable Divider { get; set; }
		public int DividerHeight { get; set; }
	}

	public class PopupWindow : Java.Lang.Object
	{
		public PopupWindow(Context context) { }
		public PopupWindow(View contentView, int width, int height)
		{
			ContentView = contentView;
			Width = width;
			Height = height;
		}
		protected PopupWindow(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public View ContentView { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		public bool OutsideTouchable { get; set; }
		public bool Focusable { get; set; }
		public float Elevation { get; set; }
		public Drawable Background { get; private set; }
		public bool IsShowing { get; private set; }

		public event EventHandler DismissEvent;

		public void SetBackgroundDrawable(Drawable background) => Background = background;

		public void Dismiss()
		{
			if (!IsShowing)
				return;
			IsShowing = false;
			DismissEvent?.Invoke(this, EventArgs.Empty);
		}
	}
}
