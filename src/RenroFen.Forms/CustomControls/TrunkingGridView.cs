/*
 * Declares a bare View that exposes bindable properties for an item source, a grid size and two
 * drag commands. This class draws nothing, lays nothing out and handles no drag itself. No
 * property-changed callbacks are registered, so changing any value triggers no logic here.
 */
using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    public class TrunkingGridView : View
    {
        public TrunkingGridView()
        {
        }

        /// <summary>
        /// This is a non-generic IEnumerable with no change handler, so replacing the collection is
        /// only stored.
        /// </summary>
        public readonly static BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(TrunkingGridView));
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Uses TwoWay binding, so a value set on the view is pushed back to the bound source. The
        /// default value is 0 columns.
        /// </summary>
        public readonly static BindableProperty LayoutColumnCountProperty = BindableProperty.Create(nameof(LayoutColumnCount), typeof(int), typeof(TrunkingGridView), 0, BindingMode.TwoWay);
        public int LayoutColumnCount
        {
            get { return (int)GetValue(LayoutColumnCountProperty); }
            set { SetValue(LayoutColumnCountProperty, value); }
        }

        /// <summary>
        /// Uses TwoWay binding like LayoutColumnCount, and also defaults to 0.
        /// </summary>
        public readonly static BindableProperty LayoutRowCountProperty = BindableProperty.Create(nameof(LayoutRowCount), typeof(int), typeof(TrunkingGridView), 0, BindingMode.TwoWay);
        public int LayoutRowCount
        {
            get { return (int)GetValue(LayoutRowCountProperty); }
            set { SetValue(LayoutRowCountProperty, value); }
        }

        /// <summary>
        /// This command is only stored here. Nothing in this class calls it while dragging.
        /// </summary>
        public readonly static BindableProperty DragChangedCommandProperty = BindableProperty.Create(nameof(DragChangedCommand), typeof(ICommand), typeof(TrunkingGridView));
        public ICommand DragChangedCommand
        {
            get { return (ICommand)GetValue(DragChangedCommandProperty); }
            set { SetValue(DragChangedCommandProperty, value); }
        }

        /// <summary>
        /// This command is only stored here, like DragChangedCommand. No end-of-drag handling
        /// exists in this class.
        /// </summary>
        public readonly static BindableProperty DragEndedCommandProperty = BindableProperty.Create(nameof(DragEndedCommand), typeof(ICommand), typeof(TrunkingGridView));
        public ICommand DragEndedCommand
        {
            get { return (ICommand)GetValue(DragEndedCommandProperty); }
            set { SetValue(DragEndedCommandProperty, value); }
        }
    }
}
