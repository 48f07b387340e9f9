/*
 * Declares a compiled-XAML content view that exposes image, title, notification icon, notification
 * text and arrow settings as bindable properties. Each CLR property is a thin wrapper over
 * GetValue and SetValue on its static BindableProperty, so values set in code, in XAML or through
 * bindings all go to the same store.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GenericImageTitleView : ContentView
    {
        /// <summary>
        /// Every property here is registered with BindingMode.TwoWay as its default, so a binding
        /// that sets no mode also pushes changes made on the view back to its source. ImageSource
        /// and Title default to null, while NotificationText defaults to an empty string.
        /// </summary>
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create("ImageSource", typeof(string), typeof(GenericImageTitleView), default(string), BindingMode.TwoWay);
        /// <summary>
        /// IsSvgFile and IsArrowVisible start as true, but IsNotificationIconVisible starts as
        /// false, so the icon stays hidden until a caller sets it.
        /// </summary>
        public static readonly BindableProperty IsSvgFileProperty = BindableProperty.Create("IsSvgFile", typeof(bool), typeof(GenericImageTitleView), true, BindingMode.TwoWay);
        public static readonly BindableProperty TitleProperty = BindableProperty.Create("Title", typeof(string), typeof(GenericImageTitleView), default(string), BindingMode.TwoWay);
        public static readonly BindableProperty IsNotificationIconVisibleProperty = BindableProperty.Create("IsNotificationIconVisible", typeof(bool), typeof(GenericImageTitleView), false, BindingMode.TwoWay);
        public static readonly BindableProperty NotificationTextProperty = BindableProperty.Create("NotificationText", typeof(string), typeof(GenericImageTitleView), string.Empty, BindingMode.TwoWay);
        public static readonly BindableProperty IsArrowVisibleProperty = BindableProperty.Create("IsArrowVisible", typeof(bool), typeof(GenericImageTitleView), true, BindingMode.TwoWay);
        /// <summary>
        /// The default of 24 is cast to double because it must match the declared return type
        /// typeof(double). A plain int literal would not match that type. Both image dimensions
        /// share this default.
        /// </summary>
        public static readonly BindableProperty ImageWidthRequestProperty = BindableProperty.Create("ImageWidthRequest", typeof(double), typeof(GenericImageTitleView), (double)24, BindingMode.TwoWay);
        public static readonly BindableProperty ImageHeightRequestProperty = BindableProperty.Create("ImageHeightRequest", typeof(double), typeof(GenericImageTitleView), (double)24, BindingMode.TwoWay);
        public string ImageSource
        {
            get => (string)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        public bool IsSvgFile
        {
            get => (bool)GetValue(IsSvgFileProperty);
            set => SetValue(IsSvgFileProperty, value);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public bool IsNotificationIconVisible
        {
            get => (bool)GetValue(IsNotificationIconVisibleProperty);
            set => SetValue(IsNotificationIconVisibleProperty, value);
        }

        public string NotificationText
        {
            get => (string)GetValue(NotificationTextProperty);
            set => SetValue(NotificationTextProperty, value);
        }

        public bool IsArrowVisible
        {
            get => (bool)GetValue(IsArrowVisibleProperty);
            set => SetValue(IsArrowVisibleProperty, value);
        }

        public double ImageWidthRequest
        {
            get => (double)GetValue(ImageWidthRequestProperty);
            set => SetValue(ImageWidthRequestProperty, value);
        }

        public double ImageHeightRequest
        {
            get => (double)GetValue(ImageHeightRequestProperty);
            set => SetValue(ImageHeightRequestProperty, value);
        }

        public GenericImageTitleView()
        {
            // Builds the child elements declared in the view's XAML markup, which XamlCompilation
            // compiles at build time.
            InitializeComponent();
        }
    }
}
