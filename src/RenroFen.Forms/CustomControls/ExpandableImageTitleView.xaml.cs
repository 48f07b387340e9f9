using System.CodeDom.Compiler;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.Forms.ResourceDictionaries;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    /// <summary>
    /// Expandable header with an image, a title, a notification badge and an expand arrow.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpandableImageTitleView : ContentView
    {
        /// <summary>
        /// This is the template part name of the SVG icon. It must stay equal to the x:Name in the
        /// XAML control template.
        /// </summary>
        private const string ConstantNameSvgCachedImage = "SvgCachedImage";
        private const string ConstantNameCachedImage = "CachedImage";

        /// <summary>
        /// The control template is assigned from the view's own merged resources. The template
        /// children exist only after InitializeComponent has applied it.
        /// </summary>
        public ExpandableImageTitleView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The place holder image source bindable property.
        /// </summary>
        public static readonly BindableProperty PlaceHolderImageSourceProperty =
            BindableProperty.Create(nameof(PlaceHolderImageSource), typeof(string), typeof(ExpandableImageTitleView),
                propertyChanged: null, defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the place holder image source.
        /// </summary>
        /// <value>The place holder image source.</value>
        public string PlaceHolderImageSource
        {
            get { return (string)GetValue(PlaceHolderImageSourceProperty); }
            set { SetValue(PlaceHolderImageSourceProperty, value);}
        }
        /// <summary>
        /// The image source bindable property.
        /// </summary>
        public static readonly BindableProperty ImageSourceProperty =
            BindableProperty.Create(nameof(ImageSource), typeof(string), typeof(ExpandableImageTitleView),
                propertyChanged: null, defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the image source.
        /// </summary>
        /// <value>The image source.</value>
        public string ImageSource
        {
            get { return (string)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        /// <summary>
        /// The is svg file bindable property.
        /// </summary>
        public static readonly BindableProperty IsSvgFileProperty =
            BindableProperty.Create(nameof(IsSvgFile), typeof(bool), typeof(ExpandableImageTitleView), true,
                propertyChanged: (b, o, n) => OnIsImageVisiblePropertyChanged(b, null, ((ExpandableImageTitleView)b).IsImageVisible), defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets a value indicating whether the image is an svg file.
        /// </summary>
        /// <value><c>true</c> if the image is an svg file.</value>
        public bool IsSvgFile
        {
            get { return (bool)GetValue(IsSvgFileProperty); }
            set { SetValue(IsSvgFileProperty, value); }
        }

        /// <summary>
        /// The title bindable property.
        /// </summary>
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(ExpandableImageTitleView), propertyChanged: null, defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// The show notification label bindable property.
        /// </summary>
        public static readonly BindableProperty IsNotificationIconVisibleProperty =
            BindableProperty.Create(nameof(IsNotificationIconVisible), typeof(bool), typeof(ExpandableImageTitleView), propertyChanged: null, defaultValue: false, defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets a value indicating whether the notification icon is visible.
        /// </summary>
        public bool IsNotificationIconVisible
        {
            get { return (bool)GetValue(IsNotificationIconVisibleProperty); }
            set { SetValue(IsNotificationIconVisibleProperty, value); }
        }

        /// <summary>
        /// The notification text bindable property.
        /// </summary>
        public static readonly BindableProperty NotificationTextProperty =
            BindableProperty.Create(nameof(NotificationText), typeof(string), typeof(ExpandableImageTitleView), propertyChanged: null, defaultValue: string.Empty, defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the value for NotificationText.
        /// </summary>
        public string NotificationText
        {
            get { return (string)GetValue(NotificationTextProperty); }
            set { SetValue(NotificationTextProperty, value); }
        }

        /// <summary>
        /// The is expanded bindable property.
        /// </summary>
        public static readonly BindableProperty IsExpandedProperty =
            BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(ExpandableImageTitleView), propertyChanged: null, defaultValue: false, defaultBindingMode: BindingMode.OneWayToSource);

        /// <summary>
        /// Gets or sets a value indicating whether the view is expanded.
        /// </summary>
        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        /// <summary>
        /// Gets or sets the image width request bindable property.
        /// </summary>
        public static readonly BindableProperty ImageWidthRequestProperty =
            BindableProperty.Create(nameof(ImageWidthRequest), typeof(double), typeof(ExpandableImageTitleView), propertyChanged: null, defaultValue: 24.0, defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the image width request.
        /// </summary>
        public double ImageWidthRequest
        {
            get { return (double)GetValue(ImageWidthRequestProperty); }
            set { SetValue(ImageWidthRequestProperty, value); }
        }

        /// <summary>
        /// Gets or sets the image height request bindable property.
        /// </summary>
        public static readonly BindableProperty ImageHeightRequestProperty =
            BindableProperty.Create(nameof(ImageHeightRequest), typeof(double), typeof(ExpandableImageTitleView), propertyChanged: null, defaultValue: 24.0, defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the image height request.
        /// </summary>
        public double ImageHeightRequest
        {
            get { return (double)GetValue(ImageHeightRequestProperty); }
            set { SetValue(ImageHeightRequestProperty, value); }
        }

        /// <summary>
        /// The image is visible bindable property.
        /// </summary>
        public static readonly BindableProperty IsImageVisibleProperty =
            BindableProperty.Create(nameof(IsImageVisible), typeof(bool), typeof(ExpandableImageTitleView), propertyChanged: OnIsImageVisiblePropertyChanged, defaultValue: true, defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Gets and sets IsImageVisible.
        /// </summary>
        public bool IsImageVisible
        {
            get
            {
                return (bool)GetValue(IsImageVisibleProperty);
            }
            set
            {
                SetValue(IsImageVisibleProperty, value);
            }
        }

        /// <summary>
        /// Hides or shows the icon by looking up the template's two image elements by name and
        /// setting their visibility directly. It has no effect before the template is applied,
        /// because then both lookups return null.
        /// </summary>
        private static void OnIsImageVisiblePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // This guards the cast from the bindable object. The callback is registered only on
            // this type, so any other object is ignored.
            if (!(bindable is ExpandableImageTitleView context))
            {
                return;
            }

            // These names must match the x:Name values in ExpandableImageTitleViewControlTemplate.
            // If one is renamed, GetTemplateChild returns null and that image is skipped without
            // any error.
            var svgCachedImage = context.GetTemplateChild(ConstantNameSvgCachedImage) as SvgCachedImage;
            var cachedImage = context.GetTemplateChild(ConstantNameCachedImage) as CachedImage;

            if (svgCachedImage != null)
            {
                // The SVG image is shown only while IsSvgFile is true and the image is visible.
                // IsSvgFile changes call this method again, so the result stays in step with it.
                svgCachedImage.IsVisible = context.IsSvgFile && (bool)newValue;
            }

            if (cachedImage != null)
            {
                // This is the bitmap counterpart of the SVG case. It is shown only while IsSvgFile
                // is false, matching the template's InverseBoolConverter.
                cachedImage.IsVisible = !context.IsSvgFile && (bool)newValue;
            }
        }
    }
}
