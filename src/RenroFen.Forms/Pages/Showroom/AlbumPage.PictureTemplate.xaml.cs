/*
 * Builds the cell template for the album's picture collection: each cell is a padded grid holding
 * a 121-unit square cached picture, with a selection layer drawn over it. A long-tap effect on the
 * cell sends a tap to the view model command that opens or selects a picture, and a long press to
 * the command that turns on selection mode. Both commands receive the cell's item. The selection
 * layer shows only in selection mode, and its tint and check mark show only when the item is
 * selected.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.Effects;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Showroom;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Showroom
{
    public partial class AlbumPage : BasePage<AlbumViewModel>
    {
        private DataTemplate CreateAlbumPictureTemplate()
        {
            return new DataTemplate(() =>
            {
                var pictureGrid = new Grid
                {
                    Padding = new Thickness(1),
                    RowSpacing = 0,
                    ColumnSpacing = 0
                };

                var checkImage = new SvgCachedImage();
                // The grid gets its own name scope, so each generated cell registers its own
                // "CheckImage". StyleId is set to the same name only when nothing set it first.
                var nameScope = new Xamarin.Forms.Internals.NameScope();
                Xamarin.Forms.Internals.NameScope.SetNameScope(pictureGrid, nameScope);
                ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("CheckImage", checkImage);
                if (checkImage.StyleId == null)
                {
                    checkImage.StyleId = "CheckImage";
                }

                // Commands bind through collectionView's BindingContext to reach the page view
                // model. The parameters bind to "." and pass the cell's own item.
                pictureGrid.SetBinding(LongTapEffect.ClickCommandProperty,
                    new Binding("BindingContext.GoToPictureDetailsOrSelectPictureCommand", source: collectionView));
                pictureGrid.SetBinding(LongTapEffect.ClickCommandParameterProperty, new Binding("."));
                pictureGrid.SetBinding(LongTapEffect.LongTapCommandProperty,
                    new Binding("BindingContext.EnableSelectionModeCommand", source: collectionView));
                pictureGrid.SetBinding(LongTapEffect.LongTapCommandParameterProperty, new Binding("."));
                pictureGrid.Effects.Add(new LongTapEffect());

                var pictureImage = new CachedImage();
                pictureImage.BindingContextChanged += CachedImage_BindingContextChanged;
                pictureImage.Aspect = Aspect.AspectFill;
                pictureImage.VerticalOptions = LayoutOptions.Center;
                pictureImage.WidthRequest = 121;
                pictureImage.HeightRequest = 121;
                pictureGrid.Children.Add(pictureImage);

                var selectionGrid = new Grid();
                // This layer's visibility follows the view model's mode, not the item, so in
                // selection mode every cell shows the checkbox outline.
                selectionGrid.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("BindingContext.IsSelectionMode", source: collectionView));

                var selectedOverlay = new BoxView
                {
                    Color = GetResourceColor("DarkOrangeColor")
                };
                // A 20% orange tint over the picture marks the item as selected.
                selectedOverlay.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSelected"));
                selectedOverlay.Opacity = 0.2;
                selectionGrid.Children.Add(selectedOverlay);

                // Three boxes are stacked at the bottom-right corner. A grey 24-unit square sits
                // at margin 8 and a white 22-unit square at margin 9, which leaves a 1-unit grey
                // border (8+24 = 32 against 9+22 = 31). A 19-unit check at margin 10 sits inside
                // the white square.
                var checkBorder = new BoxView
                {
                    HeightRequest = 24,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    Margin = new Thickness(0, 0, 8, 8),
                    WidthRequest = 24,
                    Color = GetResourceColor("MediumGreyColor")
                };
                selectionGrid.Children.Add(checkBorder);

                var checkBackground = new BoxView
                {
                    HeightRequest = 22,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    Margin = new Thickness(0, 0, 9, 9),
                    WidthRequest = 22,
                    Color = Color.White
                };
                selectionGrid.Children.Add(checkBackground);

                // The check icon comes from calling the ImageExtension markup extension directly,
                // with no service provider.
                checkImage.Source = (ImageSource)((IMarkupExtension)new ImageExtension { ImageName = "Check" }).ProvideValue(null);
                checkImage.HorizontalOptions = LayoutOptions.EndAndExpand;
                checkImage.VerticalOptions = LayoutOptions.EndAndExpand;
                checkImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSelected"));
                checkImage.Margin = new Thickness(0, 0, 10, 10);
                checkImage.WidthRequest = 19;
                checkImage.HeightRequest = 19;
                selectionGrid.Children.Add(checkImage);

                pictureGrid.Children.Add(selectionGrid);
                return pictureGrid;
            });
        }

        /// <summary>
        /// Looks the key up in the page's resources first, then in the application's. The
        /// application indexer throws if the key is missing there, and the cast throws if the value
        /// is not a Color.
        /// </summary>
        private Color GetResourceColor(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (Color)value;
            }

            return (Color)Application.Current.Resources[key];
        }
    }
}
