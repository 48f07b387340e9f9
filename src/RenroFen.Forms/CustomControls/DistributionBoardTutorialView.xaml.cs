/*
 * A Xamarin.Forms overlay that shows the first rail product group as an image, with a highlight
 * box, on top of a distribution board. The two-way IsTutorialVisible property drives it. Switching
 * it on binds the image's width and SVG source to the binding context's first product group, shows
 * the view and clears the view model's IsClosing flag. Switching it off empties the image, hides
 * the view and sets IsClosing. FirstProductXPosition moves the image and the highlight box
 * sideways.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.Converters;
using RenroFen.Models;
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DistributionBoardTutorialView : ContentView
    {
        public static readonly BindableProperty IsTutorialVisibleProperty =
           BindableProperty.Create(nameof(IsTutorialVisible), typeof(bool), typeof(DistributionBoardTutorialView), default(bool), BindingMode.TwoWay, null, null, HandleIsTutorialVisiblePropertyPropertyChanging, null);

        public static readonly BindableProperty FirstProductXPositionProperty =
           BindableProperty.Create(nameof(FirstProductXPosition), typeof(int), typeof(DistributionBoardTutorialView), default(int), BindingMode.OneWay, null, OnPositionXChanged, null, null);

        public static readonly BindableProperty FirstProductProperty =
           BindableProperty.Create(nameof(FirstProduct), typeof(RailProductGroupModel), typeof(DistributionBoardTutorialView), default(RailProductGroupModel), BindingMode.OneWay, null, null, null, null);

        public DistributionBoardTutorialView()
        {
            InitializeComponent();
            // The view starts hidden and appears only when IsTutorialVisible is switched on.
            IsVisible = false;
        }

        public int FirstProductXPosition
        {
            get => (int)GetValue(FirstProductXPositionProperty);
            set => SetValue(FirstProductXPositionProperty, value);
        }

        public bool IsTutorialVisible
        {
            get => (bool)GetValue(IsTutorialVisibleProperty);
            set => SetValue(IsTutorialVisibleProperty, value);
        }

        public RailProductGroupModel FirstProduct
        {
            get => (RailProductGroupModel)GetValue(FirstProductProperty);
            set => SetValue(FirstProductProperty, value);
        }

        private static void OnPositionXChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (DistributionBoardTutorialView)bindable;
            // Repositioning is skipped when the named image element is not available.
            if (control?.VignetteImage != null)
            {
                var x = control.FirstProductXPosition;
                // Thickness is a struct, so this is a copy, and the edited copy must be assigned
                // back.
                var labelPosition = control.VignetteImage.Margin;
                labelPosition.Left = x;
                // Example: with x = 40, the image margin becomes left 40, top 100, and the
                // highlight box gets left 40, top 86. Both keep the image's current right and
                // bottom margins.
                labelPosition.Top = 100;
                control.VignetteImage.Margin = labelPosition;

                var highlightPosition = labelPosition;
                highlightPosition.Top -= 14;
                control.HighlightBoxView.Margin = highlightPosition;
            }
        }

        private static void HandleIsTutorialVisiblePropertyPropertyChanging(BindableObject bindable, object oldValue,
            object newValue)
        {
            // Without a binding context, the value still changes, but the bindings, visibility and
            // IsClosing are left untouched.
            if (bindable.BindingContext == null)
            {
                return;
            }

            // This runs before the value is stored, so the check reads newValue rather than
            // IsTutorialVisible.
            if (bindable is ContentView contentView && newValue is bool && (bool)newValue)
            {
                var control = (DistributionBoardTutorialView)bindable;

                // The path is resolved against the view's binding context, which the image
                // inherits. The converter turns the module count into a width.
                var widthBinding = new Binding
                {
                    Path = $"{nameof(DistributionBoardTutorialViewModel.FirstRailProductGroupModel)}.NumberModule",
                    Converter = new NumberModuleToSvgSizeConverter()
                };

                control.VignetteImage.SetBinding(VisualElement.WidthRequestProperty, widthBinding);

                var imageBinding = new Binding
                {
                    Path = $"{nameof(DistributionBoardTutorialViewModel.FirstRailProductGroupModel)}.{nameof(RailProductGroupModel.SvgContent)}",
                    Converter = new SvgFileToImageConverter()
                };

                control.VignetteImage.SetBinding(CachedImage.SourceProperty, imageBinding);

                control.IsVisible = true;

                if (bindable.BindingContext is DistributionBoardTutorialViewModel viewModel)
                {
                    viewModel.IsClosing = false;
                }
            }
            else if (bindable is ContentView contentView2 && newValue is bool && !(bool)newValue)
            {
                var control = (DistributionBoardTutorialView)bindable;

                // A zero width and a null source leave no image behind. The next show attaches new
                // bindings.
                control.VignetteImage.WidthRequest = 0;
                control.VignetteImage.Source = null;
                control.IsVisible = false;

                if (bindable.BindingContext is DistributionBoardTutorialViewModel viewModel)
                {
                    // IsClosing is updated only when the binding context is a
                    // DistributionBoardTutorialViewModel.
                    viewModel.IsClosing = true;
                }
            }
        }

    }
}
