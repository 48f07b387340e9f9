// Stand-in for MvvmCross' Android bindings (not served here): the Android binding context, inflating
// for a binding owner, and the bound list view with its adapter and rows, written from the app's callers.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings;
using MvvmCross.Binding.Extensions;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
	public interface IMvxLayoutInflaterHolder
	{
		LayoutInflater LayoutInflater { get; }
	}

	public interface IMvxAndroidBindingContext : IMvxBindingContext, IMvxLayoutInflaterHolder
	{
		Context Context { get; }
		IMvxLayoutInflaterHolder LayoutInflaterHolder { get; }
		View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot);
	}

	/// <summary>A binding context that also inflates layouts, through its context's inflater holder.</summary>
	public class MvxAndroidBindingContext : MvxBindingContext, IMvxAndroidBindingContext
	{
		public MvxAndroidBindingContext(Context context, IMvxLayoutInflaterHolder layoutInflaterHolder, object source = null) : base(source)
		{
			Context = context;
			LayoutInflaterHolder = layoutInflaterHolder;
		}

		public Context Context { get; }
		public IMvxLayoutInflaterHolder LayoutInflaterHolder { get; }
		public LayoutInflater LayoutInflater => LayoutInflaterHolder?.LayoutInflater ?? LayoutInflater.From(Context);

		/// <summary>Inflates the layout and binds each MvxBind of it ("Click Command; Text Label") to this context's DataContext.</summary>
		public View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot)
		{
			var view = LayoutInflater.Inflate(resourceId, viewGroup, false);
			foreach (var bind in Layout.Get(resourceId).Binds)
			{
				var target = bind.Key == 0 ? view : view.FindViewById(bind.Key);
				// This stub splits each description only at its first space into target property
				// and source path, with default mode and no converter, unlike MvvmCross, which
				// parses the full binding syntax.
				foreach (var description in bind.Value.Split(';', StringSplitOptions.RemoveEmptyEntries))
				{
					var parts = description.Trim().Split(' ', 2);
					RegisterBinding(target, new MvxFluentBinding(target, parts[0], parts[1].Trim(), MvxBindingMode.Default, null, null));
				}
			}
			if (!attachToRoot || viewGroup == null)
				return view;
			viewGroup.AddView(view);
			return viewGroup;
		}
	}

	public static class MvxAndroidBindingContextHelpers
	{
		public static void CreateBindingContext(this IMvxBindingContextOwner owner, object source = null)
			=> owner.BindingContext = new MvxAndroidBindingContext(global::Android.App.Application.Context, owner as IMvxLayoutInflaterHolder, source);

		public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup, bool attachToRoot = true)
			=> ((IMvxAndroidBindingContext)owner.BindingContext).BindingInflate(resourceId, viewGroup, attachToRoot);
	}
}

namespace MvvmCross.Platforms.Android.Binding.Views
{
	public interface IMvxListItemView
	{
		int TemplateId { get; }
		View Content { get; }
	}

	/// <summary>One row of a bound list: its template inflated, bound to the row's item.</summary>
	public class MvxListItemView : FrameLayout, IMvxListItemView, IMvxBindingContextOwner
	{
		public MvxListItemView(Context context, IMvxLayoutInflaterHolder layoutInflaterHolder, object dataContext, ViewGroup parent, int templateId) : base(context)
		{
			TemplateId = templateId;
			BindingContext = new MvxAndroidBindingContext(context, layoutInflaterHolder, dataContext);
			Content = ((IMvxAndroidBindingContext)BindingContext).BindingInflate(templateId, this, false);
			AddView(Content);
		}

		public int TemplateId { get; }
		public View Content { get; }
		public IMvxBindingContext BindingContext { get; set; }

		public object DataContext
		{
			get => BindingContext.DataContext;
			set => BindingContext.DataContext = value;
		}
	}

	public interface IMvxAdapter : IListAdapter
	{
		IEnumerable ItemsSource { get; set; }
		int ItemTemplateId { get; set; }
		object GetRawItem(int position);
	}

	/// <summary>Gives a bound list one row per item of ItemsSource, made by CreateBindableView.</summary>
	public class MvxAdapter : BaseAdapter, IMvxAdapter
	{
		IEnumerable _itemsSource;

		public MvxAdapter(Context context) : this(context, null) { }

		public MvxAdapter(Context context, IMvxAndroidBindingContext bindingContext)
		{
			Context = context;
			BindingContext = bindingContext ?? new MvxAndroidBindingContext(context, context as IMvxLayoutInflaterHolder);
		}

		protected MvxAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		protected Context Context { get; }
		protected IMvxAndroidBindingContext BindingContext { get; }
		public int ItemTemplateId { get; set; }

		public IEnumerable ItemsSource
		{
			get => _itemsSource;
			set
			{
				if (_itemsSource is INotifyCollectionChanged oldSource)
					oldSource.CollectionChanged -= OnItemsSourceCollectionChanged;
				_itemsSource = value;
				if (_itemsSource is INotifyCollectionChanged newSource)
					newSource.CollectionChanged += OnItemsSourceCollectionChanged;
				NotifyDataSetChanged();
			}
		}

		public override int Count => _itemsSource?.Count() ?? 0;

		public object GetRawItem(int position) => _itemsSource?.Cast<object>().ElementAtOrDefault(position);

		/// <summary>
		/// Always null in this stub, unlike MvvmCross, which returns the raw item wrapped in a Java
		/// object.
		/// </summary>
		public override Java.Lang.Object GetItem(int position) => null;
		public override long GetItemId(int position) => position;

		/// <summary>
		/// Every call inflates and binds a new row and ignores convertView, unlike MvvmCross, which
		/// reuses a convertView whose TemplateId matches and only sets its DataContext.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
			=> (View)CreateBindableView(GetRawItem(position), parent, ItemTemplateId);

		protected virtual IMvxListItemView CreateBindableView(object dataContext, ViewGroup parent, int templateId)
			=> new MvxListItemView(Context, BindingContext.LayoutInflaterHolder, dataContext, parent, templateId);

		void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => NotifyDataSetChanged();
	}

	/// <summary>A list bound through its adapter; tapping an item runs ItemClick with the item.</summary>
	public class MvxListView : ListView
	{
		public MvxListView(Context context, IAttributeSet attrs) : this(context, attrs, null) { }

		public MvxListView(Context context, IAttributeSet attrs, IMvxAdapter adapter) : base(context, attrs)
		{
			Adapter = adapter ?? new MvxAdapter(context);
			base.ItemClick += (s, e) =>
			{
				var item = Adapter.GetRawItem(e.Position);
				if (ItemClick?.CanExecute(item) == true)
					ItemClick.Execute(item);
			};
		}

		protected MvxListView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public new IMvxAdapter Adapter
		{
			get => base.Adapter as IMvxAdapter;
			set => base.Adapter = value;
		}

		public IEnumerable ItemsSource
		{
			get => Adapter.ItemsSource;
			set => Adapter.ItemsSource = value;
		}

		public new ICommand ItemClick { get; set; }
	}
}
