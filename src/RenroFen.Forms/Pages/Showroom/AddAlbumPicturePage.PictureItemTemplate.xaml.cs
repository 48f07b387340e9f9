/*
 * Builds, in code, the data template for each picture cell on the add-album-picture page. Each
 * cell is a grid that runs the page view model's SelectPictureCommand on tap, passing the cell's
 * item. The grid holds a fixed-size cached image with a corner check box over it. A tint and check
 * mark appear only while the item's IsSelected is true. Colors are read from the page's resources
 * first, then from the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using RenroFen.ViewModels.Showroom;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.Forms.Helpers;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using RenroFen.ViewModels.Items;

namespace RenroFen.Forms.Pages.Showroom
{
    public partial class AddAlbumPicturePage : BasePage<AddAlbumPictureViewModel>
    {

        private DataTemplate CreatePictureItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var pictureGrid = new Grid
                {
                    Padding = new Thickness(1),
                    RowSpacing = 0,
                    ColumnSpacing = 0
                };

                var nameScope = new NameScope();
                // Each cell gets its own name scope, so every cell can register the name
                // "CheckImage" without clashing with other cells.
                NameScope.SetNameScope(pictureGrid, nameScope);

                // The cell's BindingContext is the picture item, so the command is reached through
                // the collectionView's BindingContext, the page view model.
                pictureGrid.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.SelectPictureCommand", source: collectionView));
                // The "." path passes the cell's own item as the command parameter.
                pictureGrid.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));

                var image = new CachedImage
                {
                    Aspect = Aspect.AspectFill,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 121,
                    HeightRequest = 121
                };
                // No Source binding is set here; the image is only wired to this handler, which
                // runs whenever the cell's item changes.
                image.BindingContextChanged += Image_BindingContextChanged;
                pictureGrid.Children.Add(image);

                var overlayGrid = new Grid();

                var selectionOverlay = new BoxView
                {
                    Color = GetColorResource("DarkOrangeColor"),
                    Opacity = 0.2
                };
                selectionOverlay.SetBinding(VisualElement.IsVisibleProperty, nameof(GenericPictureItemViewModel.IsSelected));
                overlayGrid.Children.Add(selectionOverlay);

                // A 24-unit grey square at margin 8 sits behind a 22-unit white square at margin
                // 9, leaving a 1-unit grey border (8–32 against 9–31 from the corner).
                overlayGrid.Children.Add(new BoxView
                {
                    HeightRequest = 24,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    Margin = new Thickness(0, 0, 8, 8),
                    WidthRequest = 24,
                    Color = GetColorResource("MediumGreyColor")
                });

                overlayGrid.Children.Add(new BoxView
                {
                    HeightRequest = 22,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    Margin = new Thickness(0, 0, 9, 9),
                    WidthRequest = 22,
                    Color = Color.White
                });

                // At 19 units with margin 10, the check spans 10–29 from the corner, inside the
                // white square.
                var checkImage = new SvgCachedImage
                {
                    Source = (ImageSource)((IMarkupExtension)new ImageExtension { ImageName = "Check" }).ProvideValue(null),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    Margin = new Thickness(0, 0, 10, 10),
                    WidthRequest = 19,
                    HeightRequest = 19
                };
                ((INameScope)nameScope).RegisterName("CheckImage", checkImage);
                // The StyleId is set to the registered name only if nothing set it already.
                if (checkImage.StyleId == null)
                {
                    checkImage.StyleId = "CheckImage";
                }
                checkImage.SetBinding(VisualElement.IsVisibleProperty, nameof(GenericPictureItemViewModel.IsSelected));
                overlayGrid.Children.Add(checkImage);

                pictureGrid.Children.Add(overlayGrid);

                return pictureGrid;
            });
        }

        private Color GetColorResource(string key)
        {
            // A missing key falls through to the application's resources, and any value that is
            // not a Color makes the cast throw.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (Color)value;
            }

            return (Color)Application.Current.Resources[key];
        }
    }
}
