/*
 * Declares the bindable surface of a rooms overview. It pairs a selection command with the same
 * drag commands, drag index, dragging flag and items source as RoomsListView, and adds an extra
 * header height. Every member only reads or writes through GetValue and SetValue, so nothing here
 * reacts to changes. Values set in XAML or by bindings are simply stored for whatever uses the
 * view.
 */
using Xamarin.Forms;
using System.Windows.Input;
using System.Collections;

namespace RenroFen.Forms.CustomControls.WiringAccessories
{
	public class RoomsOverviewDetailsView : View
	{
		/// <summary>
		/// This holds the sequence reference as given. Replacing the whole sequence updates the
		/// property, but items added inside an existing collection are not observed by this class.
		/// </summary>
		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IEnumerable), typeof(RoomsOverviewDetailsView), default(IEnumerable), BindingMode.OneWay);

		public IEnumerable ItemsSource
		{
			get { return (IEnumerable)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}
		/// <summary>
		/// This is null until bound, like the three drag commands below, so callers must check
		/// before executing it.
		/// </summary>
		public static readonly BindableProperty ItemsSelectedCommandProperty = BindableProperty.Create("ItemsSelectedCommand", typeof(ICommand), typeof(RoomsOverviewDetailsView), default(ICommand), BindingMode.OneWay);

		public ICommand ItemsSelectedCommand
		{
			get { return (ICommand)GetValue(ItemsSelectedCommandProperty); }
			set { SetValue(ItemsSelectedCommandProperty, value); }
		}
		public static readonly BindableProperty DragChangedCommandProperty = BindableProperty.Create("DragChangedCommand", typeof(ICommand), typeof(RoomsOverviewDetailsView), default(ICommand), BindingMode.OneWay);

		public ICommand DragChangedCommand
		{
			get { return (ICommand)GetValue(DragChangedCommandProperty); }
			set { SetValue(DragChangedCommandProperty, value); }
		}

		public static readonly BindableProperty DragStartedCommandProperty = BindableProperty.Create("DragStartedCommand", typeof(ICommand), typeof(RoomsOverviewDetailsView), default(ICommand), BindingMode.OneWay);

		public ICommand DragStartedCommand
		{
			get { return (ICommand)GetValue(DragStartedCommandProperty); }
			set { SetValue(DragStartedCommandProperty, value); }
		}

		public static readonly BindableProperty DragEndedCommandProperty = BindableProperty.Create("DragEndedCommand", typeof(ICommand), typeof(RoomsOverviewDetailsView), default(ICommand), BindingMode.OneWay);

		public ICommand DragEndedCommand
		{
			get { return (ICommand)GetValue(DragEndedCommandProperty); }
			set { SetValue(DragEndedCommandProperty, value); }
		}
		/// <summary>
		/// This is OneWay here, while RoomsListView declares the same property TwoWay. A row set on
		/// this control therefore does not flow back to the view model.
		/// </summary>
		public static readonly BindableProperty ItemRowToDisplayProperty = BindableProperty.Create("ItemRowToDisplay", typeof(int), typeof(RoomsOverviewDetailsView), default(int), BindingMode.OneWay);

		public int ItemRowToDisplay
		{
			get { return (int)GetValue(ItemRowToDisplayProperty); }
			set { SetValue(ItemRowToDisplayProperty, value); }
		}
		/// <summary>
		/// This is TwoWay, the only such property in this class, so a value set on the control is
		/// written back to the bound source. The default is false.
		/// </summary>
		public static readonly BindableProperty IsDraggingProperty = BindableProperty.Create("IsDragging", typeof(bool), typeof(RoomsOverviewDetailsView), default(bool), BindingMode.TwoWay);

		public bool IsDragging
		{
			get { return (bool)GetValue(IsDraggingProperty); }
			set { SetValue(IsDraggingProperty, value); }
		}

		public static readonly BindableProperty DraggingDestinationIndexProperty = BindableProperty.Create("DraggingDestinationIndex", typeof(int), typeof(RoomsOverviewDetailsView), default(int), BindingMode.OneWay);

		public int DraggingDestinationIndex
		{
			get { return (int)GetValue(DraggingDestinationIndexProperty); }
			set { SetValue(DraggingDestinationIndexProperty, value); }
		}

		/// <summary>
		/// This defaults to 0.0 until set. Because it is typed as double, bound values must be
		/// numeric or convertible to double.
		/// </summary>
		public static readonly BindableProperty ExtraHeaderHeightProperty = BindableProperty.Create("ExtraHeaderHeight", typeof(double), typeof(RoomsOverviewDetailsView), default(double), BindingMode.OneWay);

		public double ExtraHeaderHeight
		{
			get { return (double)GetValue(ExtraHeaderHeightProperty); }
			set { SetValue(ExtraHeaderHeightProperty, value); }
		}
	}
}
