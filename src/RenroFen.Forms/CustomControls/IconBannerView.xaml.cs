/*
 * Shows a banner whose visible parts depend on a catalog download state, with bindable text,
 * action text, command and state properties. OnApplyTemplate looks up named children of the
 * control template and caches them in fields. A change to DownloadState then toggles the
 * visibility of those cached elements. The state handler reads the fields directly, so the
 * template must be applied before DownloadState is set to a non-default value.
 */
using RenroFen.ViewModels.Catalog;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IconBannerView : ContentView
    {
        /// <summary>
        /// These fields stay null until OnApplyTemplate fills them from the control template.
        /// </summary>
        private Label _infoLabel;
        private StackLayout _downloadStackLayout;

        private FFImageLoading.Svg.Forms.SvgCachedImage _downloadIcon;
        private FFImageLoading.Svg.Forms.SvgCachedImage _infoIcon;
        private FFImageLoading.Svg.Forms.SvgCachedImage _errorIcon;

        public IconBannerView()
        {
            InitializeComponent();
        }
        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Each name must match an element name in the control template, and the element must
            // be of the cast type.
            _infoLabel = (Label)GetTemplateChild("infoLabel");
            _downloadStackLayout = (StackLayout)GetTemplateChild("downloadStackLayout");
            _downloadIcon = (FFImageLoading.Svg.Forms.SvgCachedImage)GetTemplateChild("downloadIcon");
            _errorIcon = (FFImageLoading.Svg.Forms.SvgCachedImage)GetTemplateChild("errorIcon");
            _infoIcon = (FFImageLoading.Svg.Forms.SvgCachedImage)GetTemplateChild("infoIcon");
        }


        public CatalogDownloadState DownloadState
        {
            get => (CatalogDownloadState)GetValue(DownloadStateProperty);
            set => SetValue(DownloadStateProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string ActionText
        {
            get => (string)GetValue(ActionTextProperty);
            set => SetValue(ActionTextProperty, value);
        }

        public ICommand DoActionCommand
        {
            get => (ICommand)GetValue(DoActionCommandProperty);
            set => SetValue(DoActionCommandProperty, value);
        }


        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(IconBannerView), null,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty ActionTextProperty =
            BindableProperty.Create(nameof(ActionText), typeof(string), typeof(IconBannerView), null,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty DoActionCommandProperty =
            BindableProperty.Create(nameof(DoActionCommand), typeof(ICommand), typeof(IconBannerView), null,
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// The default is DownloadAvailable. The changed handler runs only when the value actually
        /// differs, so a view left at the default never runs it, and its starting visibility comes
        /// from the template markup.
        /// </summary>
        public static readonly BindableProperty DownloadStateProperty =
            BindableProperty.Create(nameof(DownloadState), typeof(CatalogDownloadState), typeof(IconBannerView), CatalogDownloadState.DownloadAvailable,
            BindingMode.TwoWay, propertyChanged: OnValidationStateChanged);

        /// <summary>
        /// Each case shows at most one of the three icons. The download row and the info label are
        /// never visible together.
        /// </summary>
        static void OnValidationStateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as IconBannerView;

            switch ((CatalogDownloadState)newValue)
            {
                // Info hides the download row and shows the label with the info icon.
                case CatalogDownloadState.Info:
                    view._downloadStackLayout.IsVisible = false;
                    view._infoLabel.IsVisible = true;
                    view._infoIcon.IsVisible = true;
                    view._errorIcon.IsVisible = false;
                    view._downloadIcon.IsVisible = false;
                    break;

                // Error keeps the download row visible but swaps the download icon for the error
                // icon, and it hides the label.
                case CatalogDownloadState.Error:
                    view._downloadStackLayout.IsVisible = true;
                    view._downloadIcon.IsVisible = false;
                    view._infoLabel.IsVisible = false;
                    view._infoIcon.IsVisible = false;
                    view._errorIcon.IsVisible = true;
                    break;

                // This covers DownloadAvailable and any other state value: it shows the download
                // row with the download icon.
                default:
                    view._downloadStackLayout.IsVisible = true;
                    view._infoLabel.IsVisible = false;
                    view._downloadIcon.IsVisible = true;
                    view._infoIcon.IsVisible = false;
                    view._errorIcon.IsVisible = false;
                    break;
            }
        }
    }
}
