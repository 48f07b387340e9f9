/*
 * Declares a Xamarin.Forms view whose state is held entirely in bindable properties: an item
 * collection, two item references, two commands, two integer positions and a direction flag. Each
 * CLR property reads and writes its backing BindableProperty through GetValue and SetValue, so
 * bindings and direct assignments share one store. Items and commands flow one way from the
 * binding source, while the positions and the direction flag are two-way, so values set on the
 * view reach the bound source.
 */
using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    public class RailView : View
    {
        /// <summary>
        /// Typed as the non-generic IEnumerable, so any collection can be bound; it starts as null.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(
                nameof(ItemsSource),
                typeof(IEnumerable),
                typeof(RailView),
                null,
                BindingMode.OneWay);

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(
                nameof(SelectedItem),
                typeof(object),
                typeof(RailView),
                null,
                BindingMode.OneWay);

        public static readonly BindableProperty FirstItemProperty =
            BindableProperty.Create(
                nameof(FirstItem),
                typeof(object),
                typeof(RailView),
                null,
                BindingMode.OneWay);

        public static readonly BindableProperty ItemsSelectedCommandProperty =
            BindableProperty.Create(
                nameof(ItemsSelectedCommand),
                typeof(ICommand),
                typeof(RailView),
                null,
                BindingMode.OneWay);

        public static readonly BindableProperty ItemLongTapCommandProperty =
            BindableProperty.Create(
                nameof(ItemLongTapCommand),
                typeof(ICommand),
                typeof(RailView),
                null,
                BindingMode.OneWay);

        /// <summary>
        /// TwoWay, so an int assigned here is written back to the bound source; it starts at 0.
        /// </summary>
        public static readonly BindableProperty SelectedProductXPositionProperty =
            BindableProperty.Create(
                nameof(SelectedProductXPosition),
                typeof(int),
                typeof(RailView),
                0,
                BindingMode.TwoWay);

        public static readonly BindableProperty FirstProductXPositionProperty =
            BindableProperty.Create(
                nameof(FirstProductXPosition),
                typeof(int),
                typeof(RailView),
                0,
                BindingMode.TwoWay);

        /// <summary>
        /// This flag is a property in its own right, separate from the FlowDirection that View
        /// already has; it starts as false and is two-way.
        /// </summary>
        public static readonly BindableProperty IsRightToLeftProperty =
            BindableProperty.Create(
                nameof(IsRightToLeft),
                typeof(bool),
                typeof(RailView),
                false,
                BindingMode.TwoWay);


        public IEnumerable ItemsSource
        {
            // GetValue returns object, so it is cast back; with the null default the cast yields
            // null rather than throwing.
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public object FirstItem
        {
            get => GetValue(FirstItemProperty);
            set => SetValue(FirstItemProperty, value);
        }

        /// <summary>
        /// Stays null until bound or assigned.
        /// </summary>
        public ICommand ItemsSelectedCommand
        {
            get => (ICommand)GetValue(ItemsSelectedCommandProperty);
            set => SetValue(ItemsSelectedCommandProperty, value);
        }

        public ICommand ItemLongTapCommand
        {
            get => (ICommand)GetValue(ItemLongTapCommandProperty);
            set => SetValue(ItemLongTapCommandProperty, value);
        }

        public int SelectedProductXPosition
        {
            // Unboxing is safe because the property is registered as int with a default of 0, so
            // GetValue never returns null here.
            get => (int)GetValue(SelectedProductXPositionProperty);
            set => SetValue(SelectedProductXPositionProperty, value);
        }

        public int FirstProductXPosition
        {
            get => (int)GetValue(FirstProductXPositionProperty);
            set => SetValue(FirstProductXPositionProperty, value);
        }

        public bool IsRightToLeft
        {
            get => (bool)GetValue(IsRightToLeftProperty);
            set => SetValue(IsRightToLeftProperty, value);
        }

    }
}
