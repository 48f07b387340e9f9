/*
 * Builds, in code, the row view for one mobile-app entry on the help page, with a round icon, a
 * title and description, an open-in-browser marker and a bottom separator. Values that belong to
 * the entry bind to the row's own binding context. The tap command and icon margin bind through
 * the `stackLayout` element to the page's view model. Converters and colours come from
 * `FindResource`, which prefers page resources over application resources.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using FFImageLoading.Transformations;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Help
{
    public partial class HelpTabPage : BasePage<ViewModels.Help.HelpTabViewModel>
    {
        public HelpTabPage()
        {
            // Loads the XAML part of the page, which is where `stackLayout` comes from, so it must
            // run before any template is built.
            InitializeComponent();
        }

        /// <summary>
        /// Checks the page dictionary first and falls back to the application dictionary. A key
        /// defined in both resolves to the page's value.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // The application dictionary is read with its indexer rather than `TryGetValue`, so a
            // key found in neither dictionary is not turned into a null here.
            return Application.Current.Resources[key];
        }

        private object LoadMobileAppItemTemplate()
        {
            var grid = new Grid
            {
                Padding = new Thickness(0, 16, 0, 0),
                RowSpacing = 0
            };
            // The row's binding context is the entry, so the command is reached through
            // `stackLayout`'s context. The entry's `Id` is passed as the parameter.
            grid.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.GoToExternalAppCommand", source: stackLayout));
            grid.SetBinding(TapHelper.CommandParameterProperty, new Binding("Id"));
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // The first two auto rows hold the title and the description. The third row is one
            // unit tall and holds only the separator.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

            var iconLayout = new StackLayout();
            Grid.SetColumn(iconLayout, 0);
            // Spanning all three rows keeps the icon beside both text lines and the separator row.
            Grid.SetRowSpan(iconLayout, 3);
            iconLayout.SetBinding(View.MarginProperty, new Binding("BindingContext.ToolItemsBorder", source: stackLayout));

            var svgIcon = new SvgCachedImage
            {
                Margin = new Thickness(16, 0, 0, 0),
                WidthRequest = 58,
                HeightRequest = 58
            };
            // This image and the bitmap image below bind visibility to `IsSvgFile`, one directly
            // and one inverted, so only one of them shows for a given entry.
            svgIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSvgFile"));
            svgIcon.SetBinding(CachedImage.SourceProperty, new Binding("ImagePath", converter: (IValueConverter)FindResource("SvgFileToImageConverter")));
            // A radius of 100 on a 58-unit image rounds it into a circle.
            svgIcon.Transformations.Add(new RoundedTransformation { Radius = 100 });
            iconLayout.Children.Add(svgIcon);

            var bitmapIcon = new CachedImage
            {
                Margin = new Thickness(16, 0, 0, 0),
                WidthRequest = 58,
                HeightRequest = 58
            };
            bitmapIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSvgFile", converter: (IValueConverter)FindResource("InverseBoolConverter")));
            bitmapIcon.SetBinding(CachedImage.SourceProperty, new Binding("ImagePath"));
            bitmapIcon.Transformations.Add(new RoundedTransformation { Radius = 100 });
            iconLayout.Children.Add(bitmapIcon);

            grid.Children.Add(iconLayout);

            var titleLabel = new Label
            {
                FontSize = 16,
                TextColor = (Color)FindResource("DarkGreyColor"),
                Margin = new Thickness(10, 0, 0, 0)
            };
            titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
            Grid.SetRow(titleLabel, 0);
            Grid.SetColumn(titleLabel, 1);
            grid.Children.Add(titleLabel);

            var descriptionLabel = new Label
            {
                FontSize = 12,
                TextColor = (Color)FindResource("MediumGreyColor"),
                Margin = new Thickness(10, 0, 0, 25)
            };
            descriptionLabel.SetBinding(Label.TextProperty, new Binding("Description"));
            Grid.SetRow(descriptionLabel, 1);
            Grid.SetColumn(descriptionLabel, 1);
            grid.Children.Add(descriptionLabel);

            var browserIcon = new SvgCachedImage
            {
                Margin = new Thickness(10, 0, 16, 0),
                VerticalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = 20,
                HeightRequest = 20
            };
            // The marker shows only when `HasInAppNavigation` is false.
            browserIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasInAppNavigation", converter: (IValueConverter)FindResource("InverseBoolConverter")));
            Grid.SetColumn(browserIcon, 2);
            Grid.SetRow(browserIcon, 1);
            // The markup extension is called directly with a null service provider instead of from
            // XAML.
            browserIcon.Source = (ImageSource)((IMarkupExtension)new ImageExtension { ImageName = "MediumGreyOpenBrowser" }).ProvideValue(null);
            grid.Children.Add(browserIcon);

            var separator = new BoxView
            {
                Color = (Color)FindResource("SmokeGreyColor"),
                HeightRequest = 1,
                Margin = new Thickness(16, 0, 16, 0)
            };
            Grid.SetRow(separator, 2);
            Grid.SetColumnSpan(separator, 3);
            // Binding to "." hands the converter the whole entry, with `stackLayout` as its
            // parameter, to decide whether this separator shows.
            separator.SetBinding(VisualElement.IsVisibleProperty, new Binding(".", converter: (IValueConverter)FindResource("LastPositionToBoolConverter"), converterParameter: stackLayout));
            grid.Children.Add(separator);

            return grid;
        }
    }
}
