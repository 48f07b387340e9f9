/*
 * Builds the view for one inventory row: a full-width StackLayout holding a SwipeView over a
 * two-column grid, followed by a one-pixel separator line. Swiping right-to-left reveals a delete
 * icon whose tap runs DeleteItemCommand on the row's item. Tapping the row runs the selected tab's
 * ItemSelectedCommand, found on the enclosing CollectionView. Colours and converters come from
 * FindStaticResource, and icons come from ProvideImage. Each LoadDataTemplate call builds a new,
 * independent tree.
 */
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace RenroFen.Forms.ResourceDictionaries
{
    public partial class WiringAccessoriesResourceDictionary : ResourceDictionary
    {
        private sealed partial class InventorySwipeToDeleteLoader
        {
            internal object[] parentValues;

            /// <summary>
            /// Owning dictionary: it supplies the SwipeStarted handler and is searched first for
            /// static resources, so it must be set before LoadDataTemplate runs.
            /// </summary>
            internal WiringAccessoriesResourceDictionary root;

            /// <summary>
            /// Each call creates fresh controls, so every row gets its own tree, name scope and
            /// bindings; the caller receives the outer StackLayout as an object.
            /// </summary>
            internal object LoadDataTemplate()
            {
                //<StackLayout x:Name="genericSwipeView" Spacing="0" MinimumHeightRequest="80">
                var genericSwipeView = new StackLayout();
                // A name scope on the row root lets "genericSwipeView" be looked up by name inside
                // this tree without clashing with other rows.
                var nameScope = new NameScope();
                NameScope.SetNameScope(genericSwipeView, nameScope);
                ((INameScope)nameScope).RegisterName("genericSwipeView", genericSwipeView);
                genericSwipeView.StyleId = "genericSwipeView";
                genericSwipeView.Spacing = 0.0;
                genericSwipeView.MinimumHeightRequest = 80.0;

                //<SwipeView IsEnabled="{Binding IsDeletable}">
                var swipeView = new SwipeView();
                // Subscribing through root means a null root fails here, before any bindings are
                // set.
                swipeView.SwipeStarted += root.SwipeView_SwipeStarted;
                // Swipe interaction follows the item's IsDeletable value.
                swipeView.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsDeletable"));

                //<SwipeView.RightItems>
                var deleteImage = new SvgCachedImage();
                deleteImage.Margin = new Thickness(16.0, 0.0, 16.0, 0.0);
                deleteImage.Source = ProvideImage("ProjectDelete");
                deleteImage.WidthRequest = 30.0;
                deleteImage.HeightRequest = 30.0;

                var deleteContent = new ContentView();
                // The source is the row root, so DeleteItemCommand is read from the row item's own
                // BindingContext, not from a page view model.
                deleteContent.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.DeleteItemCommand", source: genericSwipeView));
                // The path "." passes the whole bound item as the command parameter.
                deleteContent.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));
                deleteContent.Content = deleteImage;

                var deleteItemView = new SwipeItemView();
                deleteItemView.Content = deleteContent;

                var rightItems = new SwipeItems();
                rightItems.Add(deleteItemView);
                swipeView.RightItems = rightItems;

                //<Grid RowSpacing="0">
                var rowGrid = new Grid();
                rowGrid.RowSpacing = 0.0;
                // FindAncestor walks up the visual tree to the nearest CollectionView, and the
                // command is read from that view's BindingContext.SelectedTabViewModel. The
                // parameter is again the row item.
                rowGrid.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.SelectedTabViewModel.ItemSelectedCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))));
                rowGrid.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));
                // There is a single auto-height row. Column 0 takes the remaining width, and
                // column 1 shrinks to fit the arrow.
                rowGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.0, GridUnitType.Star) });
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                //<StackLayout Orientation="Horizontal" Margin="16,13,16,13" Grid.Row="0" Grid.Column="0" Spacing="9">
                var contentLayout = new StackLayout();
                contentLayout.Orientation = StackOrientation.Horizontal;
                contentLayout.Margin = new Thickness(16.0, 13.0, 16.0, 13.0);
                Grid.SetRow(contentLayout, 0);
                Grid.SetColumn(contentLayout, 0);
                contentLayout.Spacing = 9.0;

                //<StackLayout Spacing="0" VerticalOptions="CenterAndExpand">
                var labelsLayout = new StackLayout();
                labelsLayout.Spacing = 0.0;
                labelsLayout.VerticalOptions = LayoutOptions.CenterAndExpand;

                var mainLabel = new Label();
                mainLabel.SetBinding(Label.TextProperty, new Binding("Label"));
                // Long text is cut to one line with a trailing ellipsis.
                mainLabel.MaxLines = 1;
                mainLabel.LineBreakMode = LineBreakMode.TailTruncation;
                // Unboxing a missing resource (null) to Color throws, so DarkGreyColor must exist
                // in root or in the application resources.
                mainLabel.TextColor = (Color)FindStaticResource("DarkGreyColor");
                mainLabel.FontSize = 16.0;
                mainLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                labelsLayout.Children.Add(mainLabel);

                // Four detail labels bind to consecutive properties and differ only in their path.
                labelsLayout.Children.Add(CreateDetailLabel("SecondLabel"));
                labelsLayout.Children.Add(CreateDetailLabel("ThirdLabel"));
                labelsLayout.Children.Add(CreateDetailLabel("FourthLabel"));
                labelsLayout.Children.Add(CreateDetailLabel("FifthLabel"));
                contentLayout.Children.Add(labelsLayout);

                //<ffimageloadingsvg:SvgCachedImage IsVisible="{Binding IsInformationVisible}" WidthRequest="22" HeightRequest="22">
                var informationImage = new SvgCachedImage();
                // The information icon sits after the labels in the horizontal stack and is shown
                // only when IsInformationVisible is true.
                informationImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsInformationVisible"));
                informationImage.Source = ProvideImage("BlueInformation");
                informationImage.HeightRequest = 22.0;
                informationImage.WidthRequest = 22.0;
                contentLayout.Children.Add(informationImage);
                rowGrid.Children.Add(contentLayout);

                //<ffimageloadingsvg:SvgCachedImage Margin="4,10,16,10" Grid.Column="1" WidthRequest="28" HeightRequest="59">
                var arrowImage = new SvgCachedImage();
                arrowImage.Margin = new Thickness(4.0, 10.0, 16.0, 10.0);
                // The arrow sits in the auto-width column, so it keeps its 28-wide request plus
                // its 4 and 16 margins at the right edge.
                Grid.SetColumn(arrowImage, 1);
                arrowImage.Source = ProvideImage("ArrowGoRightButton");
                arrowImage.WidthRequest = 28.0;
                arrowImage.HeightRequest = 59.0;
                rowGrid.Children.Add(arrowImage);

                swipeView.Content = rowGrid;
                genericSwipeView.Children.Add(swipeView);

                //<BoxView Margin="16,0" HeightRequest="1" Color="{StaticResource SmokeGreyColor}" />
                var separator = new BoxView();
                // The two-value Thickness sets 16 on left and right and 0 on top and bottom, which
                // indents the separator to match the content margins.
                separator.Margin = new Thickness(16.0, 0.0);
                separator.HeightRequest = 1.0;
                separator.Color = (Color)FindStaticResource("SmokeGreyColor");
                genericSwipeView.Children.Add(separator);

                return genericSwipeView;
            }

            /// <summary>
            /// Text and visibility both bind to the same path. Visibility passes the value through
            /// ObjectNullityToBoolConverter with the string parameter "true".
            /// </summary>
            private Label CreateDetailLabel(string path)
            {
                var label = new Label();
                label.SetBinding(Label.TextProperty, new Binding(path));
                label.SetBinding(VisualElement.IsVisibleProperty, new Binding(path,
                    converter: (IValueConverter)FindStaticResource("ObjectNullityToBoolConverter"),
                    converterParameter: "true"));
                label.MaxLines = 1;
                label.LineBreakMode = LineBreakMode.TailTruncation;
                label.TextColor = (Color)FindStaticResource("MediumGreyColor");
                label.VerticalOptions = LayoutOptions.CenterAndExpand;
                label.FontSize = 12.0;
                return label;
            }

            /// <summary>
            /// Lookup order: the owning dictionary first, then the application's resources, and
            /// null if neither has the key.
            /// </summary>
            private object FindStaticResource(string key)
            {
                object value;
                if (root.TryGetValue(key, out value))
                {
                    return value;
                }

                // Application.Current can be null, so that case is checked before its dictionary
                // is read.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                {
                    return value;
                }

                return null;
            }

            /// <summary>
            /// ProvideValue is called with a null service provider, so the extension must produce
            /// its ImageSource from ImageName alone.
            /// </summary>
            private static ImageSource ProvideImage(string imageName)
            {
                var extension = new ImageExtension { ImageName = imageName };
                return (ImageSource)((global::Xamarin.Forms.Xaml.IMarkupExtension)extension).ProvideValue(null);
            }
        }
    }
}
