/*
 * Builds the visual tree for one picture cell: a cropped thumbnail, an orange tint and check mark
 * shown when the item's IsSelected is true, and a checkbox frame shown only while the page view
 * model is in selection mode. Item-level bindings resolve against the cell's own binding context,
 * while page-level ones reach the view model through collectionView's BindingContext. A tap or
 * long press on the cell runs page view model commands, passing the item as the parameter.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.Effects;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.ViewModels.Projects;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace RenroFen.Forms.Pages.Projects
{
    public partial class ProjectPicturesPage : BasePage<ProjectPicturesViewModel>
    {
        #region DataTemplate

        /// <summary>
        /// Creates a fresh set of views on every call, so each cell gets its own controls and
        /// bindings.
        /// </summary>
        object LoadDataTemplate()
        {
            //Picture Image
            var image = new CachedImage
            {
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 121,
                HeightRequest = 121
            };
            // Subscribed before any binding context is assigned, so the handler also runs when the
            // cell is first bound to an item.
            image.BindingContextChanged += Image_BindingContextChanged;

            /*Picture SelectionMode Controls*/
            //DarkOrange TopCoverInfo
            var selectedCover = new BoxView
            {
                Color = (Color)Application.Current.Resources["DarkOrangeColor"],
                Opacity = 0.2
            };
            selectedCover.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSelected"));

            //Selection Cover
            var selectionCover = new Grid
            {
                Children =
                {
                    selectedCover,

                    //Checkbox Container
                    new BoxView
                    {
                        HeightRequest = 24,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.EndAndExpand,
                        Margin = new Thickness(0,0,8,8),
                        WidthRequest = 24,
                        Color = (Color)Application.Current.Resources["MediumGreyColor"]
                    },

                    new BoxView
                    {
                        HeightRequest = 22,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.EndAndExpand,
                        Margin = new Thickness(0,0,9,9),
                        WidthRequest = 22,
                        Color = Color.White
                    },
                }
            };
            // Binds to collectionView rather than the item, because selection mode belongs to the
            // page view model and is shared by every cell.
            selectionCover.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsSelectionMode", source: collectionView));

            //IsSelection CheckImage
            var checkImage = new SvgCachedImage
            {
                StyleId = "CheckImage",
                Source = new ImageExtension { ImageName = "Check" }.ProvideValue(null),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 0, 10, 10),
                WidthRequest = 19,
                HeightRequest = 19
            };
            // The check is tied to the same IsSelected value as the orange tint, so both appear
            // and disappear together.
            checkImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSelected"));

            // Children stack in order: thumbnail at the bottom, then the covers, then the check
            // mark on top.
            var root = new Grid
            {
                Padding = 1,
                RowSpacing = 0,
                ColumnSpacing = 0,
                Children =
                {
                    image,
                    selectionCover,
                    checkImage
                }
            };

            // Each cell gets its own name scope, so every cell can register "CheckImage" without
            // the names clashing.
            var nameScope = new NameScope();
            NameScope.SetNameScope(root, nameScope);
            ((INameScope)nameScope).RegisterName("CheckImage", checkImage);

            root.SetBinding(LongTapEffect.ClickCommandProperty, new Binding("BindingContext.GoToPictureDetailsOrSelectPictureCommand", source: collectionView));
            // "." passes the whole item bound to the cell as the command parameter.
            root.SetBinding(LongTapEffect.ClickCommandParameterProperty, new Binding("."));
            root.SetBinding(LongTapEffect.LongTapCommandProperty, new Binding("BindingContext.EnableSelectionModeCommand", source: collectionView));
            root.SetBinding(LongTapEffect.LongTapCommandParameterProperty, new Binding("."));
            // The effect reads the command properties bound above.
            root.Effects.Add(new LongTapEffect());

            return root;
        }

        #endregion
    }
}
