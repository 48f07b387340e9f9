/*
 * A reusable Xamarin.Forms content view that exposes a title string, a value string and an arrow
 * visibility flag as bindable properties. Each CLR property reads and writes through its
 * BindableProperty, so bindings, styles and direct assignments all share one stored value.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GenericKeyValueView : ContentView
    {
        /// <summary>
        /// Title starts as null and binds one-way by default, so changes flow from the source into
        /// the view only.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(
                propertyName: nameof(Title),
                returnType: typeof(string),
                declaringType: typeof(GenericKeyValueView),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty ValueProperty = BindableProperty.Create(
            propertyName: nameof(Value),
            returnType: typeof(string),
            declaringType: typeof(GenericKeyValueView),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// The arrow flag defaults to true, so the arrow shows unless a caller sets it to false.
        /// </summary>
        public static readonly BindableProperty IsArrowVisibleProperty = BindableProperty.Create(
            propertyName: nameof(IsArrowVisible),
            returnType: typeof(bool),
            declaringType: typeof(GenericKeyValueView),
            defaultValue: true,
            defaultBindingMode: BindingMode.OneWay);

        public GenericKeyValueView()
        {
            // Loads the XAML-compiled layout; named elements from the markup exist only after this
            // call.
            InitializeComponent();
        }

        public string Title
        {
            get { return (string)GetValue(GenericKeyValueView.TitleProperty); }
            set { SetValue(GenericKeyValueView.TitleProperty, value); }
        }

        public string Value
        {
            get { return (string)GetValue(GenericKeyValueView.ValueProperty); }
            set { SetValue(GenericKeyValueView.ValueProperty, value); }
        }

        public bool IsArrowVisible
        {
            // The stored value is a boxed bool that starts as true, so the unboxing cast gets a
            // value even when nothing was set.
            get { return (bool)GetValue(GenericKeyValueView.IsArrowVisibleProperty); }
            set { SetValue(GenericKeyValueView.IsArrowVisibleProperty, value); }
        }
    }
}
