/*
 * Builds in code the item template for the home page's document tiles. Each tile is a 160-wide
 * white grid with a preview area on top and the document name below. Tapping a tile runs the
 * enclosing CollectionView's OpenDocumentCommand with the tapped item as its parameter. Two
 * stacked images share the preview cell, and their visibility is bound to Thumbnail. Resources are
 * looked up on the page first, then on the application.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.ViewModels.Home;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Home
{
    public partial class HomeTabPage : BasePage<HomeTabViewModel>
    {
        DataTemplate LoadDataTemplate()
        {
            // The factory lambda runs each time the list needs a new tile, so every element below
            // is created per item and not shared.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    BackgroundColor = Color.White,
                    Padding = new Thickness(0, 16, 0, 0),
                    WidthRequest = 160
                };

                // The tile's BindingContext is the document item, so the command is found on the
                // nearest CollectionView ancestor's BindingContext; without this relative source
                // the path would resolve against the item.
                grid.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.OpenDocumentCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))));
                // The "." path passes the whole item as the command parameter.
                grid.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));

                // Row 0 holds the preview and row 1 holds the name, and both rows size to their
                // content.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var imageGrid = new Grid
                {
                    WidthRequest = CoreConstants.TILE_PICTURE_WIDTH,
                    HeightRequest = 170,
                };
                Grid.SetRow(imageGrid, 0);

                //Document preview goes here.
                var documentIcon = new SvgCachedImage
                {
                    Source = ResolveImage("DocumentIcon"),
                    HeightRequest = 160,
                    WidthRequest = CoreConstants.TILE_PICTURE_WIDTH,
                    Aspect = Aspect.AspectFill,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    ErrorPlaceholder = ResolveImage("NoImageFound")
                };

                var documentImage = new SvgCachedImage
                {
                    HeightRequest = 160,
                    WidthRequest = CoreConstants.TILE_PICTURE_WIDTH,
                    Aspect = Aspect.AspectFill,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    ErrorPlaceholder = ResolveImage("NoImageFound")
                };

                // Both images bind IsVisible to Thumbnail through the same converter and differ
                // only in the "true" parameter, so which one shows depends on how the converter
                // reads that parameter.
                documentIcon.SetBinding(CachedImage.IsVisibleProperty, new Binding("Thumbnail", converter: (FindResource("ObjectNullityToBoolConverter") as IValueConverter)));
                documentImage.SetBinding(CachedImage.IsVisibleProperty, new Binding("Thumbnail", converter: (FindResource("ObjectNullityToBoolConverter") as IValueConverter), converterParameter: "true"));

                // Only this image takes Thumbnail as its source; the icon keeps its fixed
                // resource.
                documentImage.SetBinding(CachedImage.SourceProperty, new Binding("Thumbnail"));

                // Both images sit in the same cell, and the one added later draws on top.
                imageGrid.Children.Add(documentIcon);
                imageGrid.Children.Add(documentImage);

                grid.Children.Add(imageGrid);

                var labelDocumentName = new Label
                {
                    MaxLines = 2,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Margin = new Thickness(16, 8, 16, 16),
                    FontAttributes = FontAttributes.Bold,
                    TextColor = (Color)FindResource("DarkGreyColor"),
                    FontSize = 16
                };

                labelDocumentName.SetBinding(Label.TextProperty, "Name");
                Grid.SetRow(labelDocumentName, 1);

                grid.Children.Add(labelDocumentName);

                return grid;
            });
        }

        static ImageSource ResolveImage(string imageName)
        {
            // The image extension is used directly through IMarkupExtension outside XAML, so no
            // service provider is passed to ProvideValue.
            return (ImageSource)((IMarkupExtension)new ImageExtension { ImageName = imageName }).ProvideValue(null);
        }

        object FindResource(string key)
        {
            // A key defined on the page overrides the same key in the application resources.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            // A key missing from both dictionaries makes this indexer throw.
            return Application.Current.Resources[key];
        }
    }
}
