// Stand-in for MvvmCross.DroidX.RecyclerView (not served here): the bound recycler view, its adapter,
// item templates and view holders, written from the app's callers.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Extensions;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MvvmCross.DroidX.RecyclerView.ItemTemplates
{
	/// <summary>Picks an item's view type, and the layout of a view type.</summary>
	public interface IMvxTemplateSelector
	{
		int ItemTemplateId { get; set; }
		int GetItemViewType(object forItemObject);
		int GetItemLayoutId(int fromViewType);
	}

	/// <summary>Every item has the one template ItemTemplateId, which is also its view type.</summary>
	public class MvxDefaultTemplateSelector : IMvxTemplateSelector
	{
		public int ItemTemplateId { get; set; }
		public int GetItemViewType(object forItemObject) => ItemTemplateId;
		public int GetItemLayoutId(int fromViewType) => fromViewType;
	}
}

namespace MvvmCross.DroidX.RecyclerView
{
	/// <summary>A row of a bound recycler view, bound to its item; a tap runs Click, a long press LongClick.</summary>
	public class MvxRecyclerViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder, IMvxBindingContextOwner
	{
		public MvxRecyclerViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView)
		{
			BindingContext = context;
			itemView.Click += OnItemViewClick;
			itemView.LongClick += OnItemViewLongClick;
		}

		protected MvxRecyclerViewHolder(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public IMvxBindingContext BindingContext { get; set; }
		public ICommand Click { get; set; }
		public ICommand LongClick { get; set; }

		public object DataContext
		{
			get => BindingContext.DataContext;
			set => BindingContext.DataContext = value;
		}

		protected virtual void OnItemViewClick(object sender, EventArgs e) => Run(Click);

		protected virtual void OnItemViewLongClick(object sender, View.LongClickEventArgs e) => Run(LongClick);

		public virtual void OnAttachedToWindow() { }
		public virtual void OnDetachedFromWindow() { }
		public virtual void OnViewRecycled() { }

		void Run(ICommand command)
		{
			if (command?.CanExecute(DataContext) == true)
				command.Execute(DataContext);
		}
	}

	public interface IMvxRecyclerAdapter
	{
		IEnumerable ItemsSource { get; set; }
		IMvxTemplateSelector ItemTemplateSelector { get; set; }
		ICommand ItemClick { get; set; }
		ICommand ItemLongClick { get; set; }
		object GetItem(int position);
	}

	/// <summary>
	/// Gives a recycler view one holder per item of ItemsSource: the template selector names each
	/// item's view type and layout, the holder is bound to the item.
	/// </summary>
	public class MvxRecyclerAdapter : AndroidX.RecyclerView.Widget.RecyclerView.Adapter, IMvxRecyclerAdapter
	{
		IEnumerable _itemsSource;
		ICommand _itemClick;

		public MvxRecyclerAdapter(IMvxAndroidBindingContext bindingContext)
		{
			BindingContext = bindingContext;
		}

		protected MvxRecyclerAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		protected IMvxAndroidBindingContext BindingContext { get; }
		public IMvxTemplateSelector ItemTemplateSelector { get; set; } = new MvxDefaultTemplateSelector();
		/// <summary>Android makes the rows at its next layout, after the list is set up: here they are made again with the new command.</summary>
		public ICommand ItemClick
		{
			get => _itemClick;
			set
			{
				_itemClick = value;
				NotifyDataSetChanged();
			}
		}

		public ICommand ItemLongClick { get; set; }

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
				NotifyDataSetChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
			}
		}

		public override int ItemCount => _itemsSource?.Count() ?? 0;

		public object GetItem(int position) => _itemsSource?.Cast<object>().ElementAtOrDefault(position);

		/// <summary>The item's view type, as its template selector gives it; a holder is made for it.</summary>
		public override int GetItemViewType(int position) => ItemTemplateSelector.GetItemViewType(GetItem(position));

		public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			var itemBindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
			return new MvxRecyclerViewHolder(InflateViewForHolder(parent, viewType, itemBindingContext), itemBindingContext)
			{
				Click = ItemClick,
				LongClick = ItemLongClick,
			};
		}

		protected virtual View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
			=> bindingContext.BindingInflate(ItemTemplateSelector.GetItemLayoutId(viewType), parent, false);

		public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
		{
			if (holder is MvxRecyclerViewHolder bound)
				bound.DataContext = GetItem(position);
		}

		public override void OnViewAttachedToWindow(Java.Lang.Object holder) => (holder as MvxRecyclerViewHolder)?.OnAttachedToWindow();

		public override void OnViewDetachedFromWindow(Java.Lang.Object holder) => (holder as MvxRecyclerViewHolder)?.OnDetachedFromWindow();

		public override void OnViewRecycled(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder) => (holder as MvxRecyclerViewHolder)?.OnViewRecycled();

		public virtual void NotifyDataSetChanged(NotifyCollectionChangedEventArgs e) => NotifyDataSetChanged();

		protected virtual void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => NotifyDataSetChanged(e);
	}

	/// <summary>A recycler view bound through its MvxRecyclerAdapter.</summary>
	public class MvxRecyclerView : AndroidX.RecyclerView.Widget.RecyclerView
	{
		public MvxRecyclerView(Context context, IAttributeSet attrs) : this(context, attrs, 0, null) { }

		public MvxRecyclerView(Context context, IAttributeSet attrs, int defStyle, IMvxRecyclerAdapter adapter) : base(context, attrs, defStyle)
		{
			SetAdapter((Adapter)(adapter ?? new MvxRecyclerAdapter(new MvxAndroidBindingContext(context, context as IMvxLayoutInflaterHolder))));
		}

		protected MvxRecyclerView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public IMvxRecyclerAdapter Adapter => GetAdapter() as IMvxRecyclerAdapter;

		public IEnumerable ItemsSource
		{
			get => Adapter.ItemsSource;
			set => Adapter.ItemsSource = value;
		}

		public IMvxTemplateSelector ItemTemplateSelector
		{
			get => Adapter.ItemTemplateSelector;
			set => Adapter.ItemTemplateSelector = value;
		}

		public int ItemTemplateId
		{
			get => ItemTemplateSelector.ItemTemplateId;
			set => ItemTemplateSelector.ItemTemplateId = value;
		}

		public ICommand ItemClick
		{
			get => Adapter.ItemClick;
			set => Adapter.ItemClick = value;
		}

		public ICommand ItemLongClick
		{
			get => Adapter.ItemLongClick;
			set => Adapter.ItemLongClick = value;
		}
	}
}
