/*
 * A content view that exposes an item collection and a command as bindable properties, so that its
 * XAML markup and the page using it can bind to them. Each CLR property only wraps GetValue and
 * SetValue on its static BindableProperty. Neither value has a default; both start as null.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisionItemCollectionView : ContentView
    {
        public VisionItemCollectionView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// TwoWay mode lets a value the view sets on ItemsSource flow back to the bound source, not
        /// only from source to view.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(System.Collections.IEnumerable), typeof(VisionItemCollectionView), null, BindingMode.TwoWay);

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public System.Collections.IEnumerable ItemsSource
        {
            get => (System.Collections.IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// The getter and setter of Command read this field only on an instance, after static
        /// initialization has run.
        /// </summary>
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(VisionItemCollectionView), null, BindingMode.TwoWay);
    }
}
