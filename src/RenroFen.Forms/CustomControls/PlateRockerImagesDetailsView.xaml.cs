/*
 * A reusable Xamarin.Forms content view that exposes a title, title font attributes, a
 * description, two image strings and an info-sign flag as bindable properties, so a page can set
 * them directly or bind them in XAML. Each CLR property reads and writes through its static
 * BindableProperty with GetValue and SetValue, so bindings and styles see each change.
 */
namespace RenroFen.Forms.CustomControls
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlateRockerImagesDetailsView : ContentView
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(GenericImageDetailsView), null);
        public static readonly BindableProperty TitleFontAttributesProperty = BindableProperty.Create(nameof(TitleFontAttributes), typeof(FontAttributes), typeof(GenericImageDetailsView), null);
        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description), typeof(string), typeof(GenericImageDetailsView), null);
        public static readonly BindableProperty PlateImageProperty = BindableProperty.Create(nameof(PlateImage), typeof(string), typeof(GenericImageDetailsView), null);
        public static readonly BindableProperty RockerImageProperty = BindableProperty.Create(nameof(RockerImage), typeof(string), typeof(GenericImageDetailsView), null);
        public static readonly BindableProperty HasInfoSignProperty = BindableProperty.Create(nameof(HasInfoSign), typeof(bool), typeof(PlateRockerImagesDetailsView), false);

        /// <summary>
        /// Builds the element tree from the compiled XAML. Values assigned afterwards flow through
        /// the bindable properties above.
        /// </summary>
        public PlateRockerImagesDetailsView()
        {
            this.InitializeComponent();
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public FontAttributes TitleFontAttributes
        {
            get { return (FontAttributes)GetValue(TitleFontAttributesProperty); }
            set { SetValue(TitleFontAttributesProperty, value); }
        }

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        /// <summary>
        /// The getter casts the stored object back to string. An image that was never set therefore
        /// reads as null, the default given in PlateImageProperty.
        /// </summary>
        public string PlateImage
        {
            get { return (string)GetValue(PlateImageProperty); }
            set { SetValue(PlateImageProperty, value); }
        }

        public string RockerImage
        {
            get { return (string)GetValue(RockerImageProperty); }
            set { SetValue(RockerImageProperty, value); }
        }

        /// <summary>
        /// The getter unboxes the stored bool. Because HasInfoSignProperty defaults to false, an
        /// unset flag reads false.
        /// </summary>
        public bool HasInfoSign
        {
            get { return (bool)GetValue(HasInfoSignProperty); }
            set { SetValue(HasInfoSignProperty, value); }
        }
    }
}
