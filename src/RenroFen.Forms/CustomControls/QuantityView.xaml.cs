/*
 * A quantity picker that keeps an integer Quantity between Minimum and Maximum. The value changes
 * through increase and decrease click handlers or through text typed into an entry. Every change
 * to Quantity passes through OnQuantityChanged, which pulls it back into range. After a click, or
 * when the entry loses focus, QuantityChangedCommand runs with the nearest non-null binding
 * context found by walking up from this view. Typed text is stripped to digits and clamped before
 * it is assigned.
 */
using RenroFen.Forms.MarkupExtensions;
using System;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuantityView : ContentView
    {
        public static readonly BindableProperty MinimumProperty = BindableProperty.Create(
        "Minimum",
        typeof(int),
        typeof(QuantityView),
        1,
        BindingMode.OneWay);

        public static readonly BindableProperty MaximumProperty = BindableProperty.Create(
        "Maximum",
        typeof(int),
        typeof(QuantityView),
        99,
        BindingMode.OneWay);

        /// <summary>
        /// TwoWay binding means a value that CheckQuantity clamps is also written back to the bound
        /// source.
        /// </summary>
        public static readonly BindableProperty QuantityProperty = BindableProperty.Create(
        "Quantity",
        typeof(int),
        typeof(QuantityView),
        1,
        BindingMode.TwoWay,
        propertyChanged: OnQuantityChanged);

        /// <summary>
        /// Defaults to null; every caller checks for null before calling CanExecute or Execute.
        /// </summary>
        public static readonly BindableProperty QuantityChangedCommandProperty = BindableProperty.Create(
        "QuantityChangedCommand",
        typeof(ICommand),
        typeof(QuantityView),
        null);

        public QuantityView()
        {
            InitializeComponent();
        }

        public int Minimum
        {
            get { return (int)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public int Quantity
        {
            get { return (int)GetValue(QuantityProperty); }
            set { SetValue(QuantityProperty, value); }
        }

        public ICommand QuantityChangedCommand
        {
            get { return (ICommand)GetValue(QuantityChangedCommandProperty); }
            set { SetValue(QuantityChangedCommandProperty, value); }
        }

        private void OnIncreaseClicked(object sender, EventArgs e)
        {
            // At the upper bound the value stays put, but the command below still runs, so it can
            // fire without any change.
            if (Quantity < Maximum)
            {
                Quantity++;
            }

            // Uses this view's own BindingContext if set, otherwise the closest ancestor's.
            var param = GetParentBindingContext(this);

            if (QuantityChangedCommand != null && QuantityChangedCommand.CanExecute(param))
            {
                QuantityChangedCommand.Execute(param);
            }
        }

        private void OnDecreaseClicked(object sender, EventArgs e)
        {
            if (Quantity > Minimum)
            {
                Quantity--;
            }

            var param = GetParentBindingContext(this);

            if (QuantityChangedCommand != null && QuantityChangedCommand.CanExecute(param))
            {
                QuantityChangedCommand.Execute(param);
            }
        }

        /// <summary>
        /// Setting Quantity inside CheckQuantity runs this callback again. For example, with
        /// Maximum 99, a value of 150 becomes 99, and the second pass finds 99 in range and stops.
        /// </summary>
        private static void OnQuantityChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var self = bindable as QuantityView;
            if (self != null)
            {
                self.CheckQuantity();
            }
        }

        private void CheckQuantity()
        {
            if (Quantity > Maximum)
            {
                Quantity = Maximum;
            }
            if (Quantity < Minimum)
            {
                Quantity = Minimum;
            }
        }
        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Text that already shows the current Quantity needs no work. Blank text leaves
            // Quantity unchanged until the entry loses focus.
            if (Quantity.ToString() == e.NewTextValue || string.IsNullOrWhiteSpace(e.NewTextValue))
            {
                return;
            }
            else
            {
                // Rewriting Text raises TextChanged again with the cleaned string, which is then
                // parsed on that pass. For example, "1a2" becomes "12" and "-5" becomes "5".
                if (Regex.Replace(e.NewTextValue, "[^0-9]+", string.Empty) != e.NewTextValue)
                {
                    (sender as Entry).Text = Regex.Replace(e.NewTextValue, "[^0-9]+", string.Empty);
                    return;
                }
            }

            int typedQuantity;
            // Only digits remain here, so parsing fails only on overflow, such as "99999999999",
            // which is treated as Maximum.
            if (!int.TryParse(e.NewTextValue, out typedQuantity))
            {
                typedQuantity = Maximum;
            }
            if (typedQuantity < Minimum)
            {
                typedQuantity = Minimum;
            }
            if (typedQuantity > Maximum)
            {
                typedQuantity = Maximum;
            }

            this.Quantity = typedQuantity;
        }
        private void Entry_Unfocused(object sender, FocusEventArgs e)
        {
            var entry = sender as Entry;
            // Writing the Minimum text raises TextChanged, which sets Quantity. For example, with
            // Minimum 1 and Quantity 3, clearing the entry yields "1" and Quantity 1.
            if (string.IsNullOrWhiteSpace(entry.Text))
            {
                entry.Text = Minimum.ToString();
            }

            var param = GetParentBindingContext(this);

            if (QuantityChangedCommand != null && QuantityChangedCommand.CanExecute(param))
            {
                QuantityChangedCommand.Execute(param);
            }
        }
        /// <summary>
        /// Recurses up the Parent chain and returns null only if no element on the way has a
        /// binding context.
        /// </summary>
        private object GetParentBindingContext(Element element)
        {
            if (element == null)
            {
                return null;
            }

            if (element.BindingContext != null)
            {
                return element.BindingContext;
            }

            return GetParentBindingContext(element.Parent);
        }
    }
}
