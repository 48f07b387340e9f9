/*
 * Exposes drag-and-drop list state as Xamarin.Forms bindable properties, so a view model can
 * supply items and drag start, change and end commands, and share the drag target index and
 * displayed row. The class draws nothing and invokes none of its commands. It only stores values
 * through GetValue and SetValue, and bindings pass through these properties.
 */
using Xamarin.Forms;
using System.Windows.Input;
using System.Collections;


namespace RenroFen.Forms.CustomControls.WiringAccessories
{
	public class RoomsListView : View
	{
		/// <summary>
		/// The name string must match the ItemsSource property for bindings to resolve. The default
		/// is null, so consumers must cope with having no items. OneWay means the control never
		/// pushes a new sequence back to the view model.
		/// </summary>
		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IEnumerable), typeof(RoomsListView), default(IEnumerable), BindingMode.OneWay);

		public IEnumerable ItemsSource
		{
			get { return (IEnumerable)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		/// <summary>
		/// This defaults to null when unbound, like the other two drag commands, so any caller that
		/// executes it has to check first.
		/// </summary>
		public static readonly BindableProperty DragStartedCommandProperty = BindableProperty.Create("DragStartedCommand", typeof(ICommand), typeof(RoomsListView), default(ICommand), BindingMode.OneWay);

		public ICommand DragStartedCommand
		{
			get { return (ICommand)GetValue(DragStartedCommandProperty); }
			set { SetValue(DragStartedCommandProperty, value); }
		}

		public static readonly BindableProperty DragChangedCommandProperty = BindableProperty.Create("DragChangedCommand", typeof(ICommand), typeof(RoomsListView), default(ICommand), BindingMode.OneWay);

		public ICommand DragChangedCommand
		{
			get { return (ICommand)GetValue(DragChangedCommandProperty); }
			set { SetValue(DragChangedCommandProperty, value); }
		}

		public static readonly BindableProperty DragEndedCommandProperty = BindableProperty.Create("DragEndedCommand", typeof(ICommand), typeof(RoomsListView), default(ICommand), BindingMode.OneWay);

		public ICommand DragEndedCommand
		{
			get { return (ICommand)GetValue(DragEndedCommandProperty); }
			set { SetValue(DragEndedCommandProperty, value); }
		}
		public static readonly BindableProperty DraggingDestinationIndexProperty = BindableProperty.Create("DraggingDestinationIndex", typeof(int), typeof(RoomsListView), default(int), BindingMode.OneWay);

		public int DraggingDestinationIndex
		{
			get { return (int)GetValue(DraggingDestinationIndexProperty); }
			set { SetValue(DraggingDestinationIndexProperty, value); }
		}
		/// <summary>
		/// This is TwoWay, like ItemRowToDisplay below and unlike the rest, so a value set on the
		/// control is written back to the bound source. It starts false.
		/// </summary>
		public static readonly BindableProperty IsDraggingProperty = BindableProperty.Create("IsDragging", typeof(bool), typeof(RoomsListView), default(bool), BindingMode.TwoWay);

		public bool IsDragging
		{
			get { return (bool)GetValue(IsDraggingProperty); }
			set { SetValue(IsDraggingProperty, value); }
		}

		public static readonly BindableProperty ItemRowToDisplayProperty = BindableProperty.Create("ItemRowToDisplay", typeof(int), typeof(RoomsListView), default(int), BindingMode.TwoWay);

		public int ItemRowToDisplay
		{
			get { return (int)GetValue(ItemRowToDisplayProperty); }
			set { SetValue(ItemRowToDisplayProperty, value); }
		}
	}
}
