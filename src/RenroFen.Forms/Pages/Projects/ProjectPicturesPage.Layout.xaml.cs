using System.CodeDom.Compiler;
using DataLayer.Valvovan.Device;
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.Converters;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.DataTemplateSelectors;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.Forms.ResourceDictionaries;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
    public partial class ProjectPicturesPage : BasePage<RenroFen.ViewModels.Projects.ProjectPicturesViewModel>
    {
        private GeneralHeaderView header;
        private PictureSelectionModeHeaderView selectionModeHeader;
        private StackLayout rootLayout;
        private ScrolledCollectionView collectionView;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent()
        {
            var header = new GeneralHeaderView();
            var selectionModeHeader = new PictureSelectionModeHeaderView();
            var rootLayout = new StackLayout();
            var collectionView = new ScrolledCollectionView();

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            RegisterScopedName(nameScope, "header", header);
            RegisterScopedName(nameScope, "selectionModeHeader", selectionModeHeader);
            RegisterScopedName(nameScope, "rootLayout", rootLayout);
            RegisterScopedName(nameScope, "collectionView", collectionView);
            this.header = header;
            this.selectionModeHeader = selectionModeHeader;
            this.rootLayout = rootLayout;
            this.collectionView = collectionView;

            var pageResources = new ResourceDictionary();
            pageResources.MergedDictionaries.Add(new GlobalResourceDictionary());
            var boolToPicturesMarginConverter = new BoolToPicturesMarginConverter
            {
                DefaultMarginValue = new Thickness(0, 0, 0, 0),
                ExtraMarginValue = new Thickness(0, -35, 0, 0)
            };
            pageResources.Add("BoolToPicturesMarginConverter", boolToPicturesMarginConverter);
            SetValue(global::Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            Resources.Add(pageResources);

            var genericPictureItemDataTemplate = new DataTemplate(LoadDataTemplate);
            Resources.Add("GenericPictureItemDataTemplate", genericPictureItemDataTemplate);

            // The empty item only keeps a lone picture from filling the screen.
            var projectEmptyPictureItemDataTemplate = new DataTemplate(() => new ContentView());
            Resources.Add("ProjectEmptyPictureItemDataTemplate", projectEmptyPictureItemDataTemplate);

            var pictureDataTemplateSelector = new ProjectPictureDataTemplateSelector
            {
                ProjectEmptyPictureItemDataTemplate = projectEmptyPictureItemDataTemplate,
                GenericPictureItemDataTemplate = genericPictureItemDataTemplate
            };
            Resources.Add("ProjectPictureDataTemplateSelector", pictureDataTemplateSelector);

            var darkGreyColor = FindResource<Color>("DarkGreyColor");
            var darkBlueColor = FindResource<Color>("DarkBlueColor");
            var darkOrangeColor = FindResource<Color>("DarkOrangeColor");
            var lightBlueColor = FindResource<Color>("LightBlueColor");
            var inverseBoolConverter = FindResource<IValueConverter>("InverseBoolConverter");
            var widthToSpanConverter = FindResource<IValueConverter>("WidthToSpanConverter");

            var mainGrid = new Grid
            {
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };

            Grid.SetRow(header, 0);
            header.SetValue(GeneralHeaderView.IsBackVisibleProperty, true);
            header.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", converter: inverseBoolConverter, source: selectionModeHeader));
            header.SetBinding(GeneralHeaderView.TitleProperty, Translate("ProjectToolPictures"));
            header.SetBinding(GeneralHeaderView.BackCommandProperty, new Binding("CloseCommand"));
            mainGrid.Children.Add(header);

            Grid.SetRow(selectionModeHeader, 0);
            selectionModeHeader.SetValue(PictureSelectionModeHeaderView.IsBackVisibleProperty, true);
            selectionModeHeader.SetBinding(PictureSelectionModeHeaderView.BackCommandProperty, new Binding("CloseCommand"));
            selectionModeHeader.SetBinding(PictureSelectionModeHeaderView.IsShareEnabledProperty, new Binding("IsShareEnabled"));
            selectionModeHeader.SetBinding(PictureSelectionModeHeaderView.IsCopyEnabledProperty, new Binding("IsCopyEnabled"));
            selectionModeHeader.SetBinding(PictureSelectionModeHeaderView.DeleteCommandProperty, new Binding("DeleteSelectedPicturesCommand"));
            selectionModeHeader.SetBinding(PictureSelectionModeHeaderView.ShareCommandProperty, new Binding("ShareSelectedPictureCommand"));
            selectionModeHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSelectionMode"));
            mainGrid.Children.Add(selectionModeHeader);

            rootLayout.Spacing = 0;
            Grid.SetRow(rootLayout, 1);

            var noPicturesGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(16, 32, 16, 16),
                ColumnSpacing = 0,
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            noPicturesGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasPictures", converter: inverseBoolConverter));

            var detailsLabel = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = darkGreyColor,
                FontSize = 16
            };
            Grid.SetRow(detailsLabel, 0);
            Grid.SetColumn(detailsLabel, 0);
            Grid.SetColumnSpan(detailsLabel, 3);
            detailsLabel.SetBinding(Label.TextProperty, Translate("TabPicturesDetails"));
            noPicturesGrid.Children.Add(detailsLabel);

            var picturesNotFoundImage = new SvgCachedImage
            {
                Source = LoadImage("PicturesNotFound"),
                HeightRequest = 130,
                WidthRequest = 145,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(picturesNotFoundImage, 1);
            Grid.SetColumnSpan(picturesNotFoundImage, 3);
            noPicturesGrid.Children.Add(picturesNotFoundImage);

            var addPictureLabel = new Label
            {
                TextColor = darkBlueColor,
                Margin = new Thickness(0, 0, 20, 0),
                HorizontalOptions = LayoutOptions.End,
                FontAttributes = FontAttributes.Bold,
                FontSize = 18
            };
            Grid.SetRow(addPictureLabel, 2);
            Grid.SetColumn(addPictureLabel, 1);
            addPictureLabel.SetBinding(Label.TextProperty, Translate("TabPicturesAddPicture"));
            noPicturesGrid.Children.Add(addPictureLabel);

            var addPictureButton = new SvgCachedImage
            {
                Source = LoadImage("BigAddOrange"),
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = 56,
                HeightRequest = 56,
                AutomationId = "AddPictureButton"
            };
            Grid.SetRow(addPictureButton, 2);
            Grid.SetColumn(addPictureButton, 2);
            addPictureButton.SetBinding(TapHelper.CommandProperty, new Binding("AddPictureCommand"));
            noPicturesGrid.Children.Add(addPictureButton);

            rootLayout.Children.Add(noPicturesGrid);

            var picturesGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            picturesGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasPictures"));

            collectionView.SetBinding(View.MarginProperty, new Binding("IsPicturesGrouped", converter: boolToPicturesMarginConverter));
            collectionView.ItemTemplate = pictureDataTemplateSelector;
            collectionView.IsGrouped = true;
            collectionView.SetBinding(ScrolledCollectionView.IsScrollingProperty, new Binding("IsScrolling", BindingMode.TwoWay));
            collectionView.HorizontalOptions = LayoutOptions.FillAndExpand;
            collectionView.VerticalOptions = LayoutOptions.FillAndExpand;
            Grid.SetRow(collectionView, 1);
            collectionView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("PicturesList"));

            var picturesLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical);
            picturesLayout.SetBinding(GridItemsLayout.SpanProperty, new Binding("Width", converter: widthToSpanConverter, source: rootLayout));
            collectionView.ItemsLayout = picturesLayout;

            var groupHeaderTemplate = new DataTemplate(() =>
            {
                var groupNameLabel = new Label { Margin = new Thickness(16) };
                groupNameLabel.SetBinding(Label.TextProperty, "Name");
                groupNameLabel.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.GroupHeaderPicturesCommand", source: collectionView));
                return groupNameLabel;
            });
            collectionView.GroupHeaderTemplate = groupHeaderTemplate;
            picturesGrid.Children.Add(collectionView);

            var addPictureButton2 = new SvgCachedImage
            {
                Source = LoadImage("BigAddOrange"),
                Margin = new Thickness(16, 32, 16, 16),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                WidthRequest = 56,
                HeightRequest = 56,
                AutomationId = "AddPictureButton2"
            };
            addPictureButton2.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSelectionMode", converter: inverseBoolConverter));
            Grid.SetRow(addPictureButton2, 1);
            addPictureButton2.SetBinding(TapHelper.CommandProperty, new Binding("AddPictureCommand"));
            picturesGrid.Children.Add(addPictureButton2);

            var sortingHeader = new StackLayout
            {
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(sortingHeader, 0);
            sortingHeader.SetBinding(TapHelper.CommandProperty, new Binding("OpenSortingPicturesCommand"));

            var sortingTypeLabel = new Label
            {
                FontSize = 16,
                Margin = new Thickness(16, 14, 0, 14),
                TextColor = darkOrangeColor,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center
            };
            sortingTypeLabel.SetBinding(Label.TextProperty, new Binding("PicturesSortingTypeText"));
            sortingHeader.Children.Add(sortingTypeLabel);

            var sortingArrow = new SvgCachedImage
            {
                Source = LoadImage("ArrowDown"),
                WidthRequest = 10,
                HeightRequest = 5,
                VerticalOptions = LayoutOptions.Center
            };
            sortingHeader.Children.Add(sortingArrow);
            picturesGrid.Children.Add(sortingHeader);

            rootLayout.Children.Add(picturesGrid);
            mainGrid.Children.Add(rootLayout);

            var sortingOverlay = new ContentView();
            Grid.SetRow(sortingOverlay, 0);
            Grid.SetRowSpan(sortingOverlay, 2);
            sortingOverlay.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPictureSortingOpen") { FallbackValue = "false", TargetNullValue = "false" });
            sortingOverlay.SetBinding(TapHelper.CommandProperty, new Binding("CloseSortingPicturesCommand"));

            var sortingFrame = new FrameView
            {
                Margin = new Thickness(3, 70, 5, 0),
                IsVisible = true,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetRow(sortingFrame, 1);

            var sortingOptions = new StackLayout { Spacing = 0 };

            var recentOption = new StackLayout();
            recentOption.SetBinding(TapHelper.CommandProperty, new Binding("SortRecentPicturesCommand"));
            recentOption.Children.Add(CreateSortingLabel("ProjectPicturesSortingRecent", PicturesSortingType.Recent, darkGreyColor, lightBlueColor));
            sortingOptions.Children.Add(recentOption);

            var oldestOption = new StackLayout { Margin = new Thickness(0, 20, 0, 0) };
            oldestOption.SetBinding(TapHelper.CommandProperty, new Binding("SortOldestPicturesCommand"));
            oldestOption.Children.Add(CreateSortingLabel("ProjectPicturesSortingOldest", PicturesSortingType.Oldest, darkGreyColor, lightBlueColor));
            sortingOptions.Children.Add(oldestOption);

            var roomOption = new StackLayout { Margin = new Thickness(0, 20, 0, 0) };
            roomOption.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasInventoryTool"));
            roomOption.SetBinding(TapHelper.CommandProperty, new Binding("SortByRoomPicturesCommand"));
            roomOption.Children.Add(CreateSortingLabel("ProjectPicturesSortingByRoom", PicturesSortingType.GroupByRoom, darkGreyColor, lightBlueColor));
            sortingOptions.Children.Add(roomOption);

            sortingFrame.SetValue(ContentView.ContentProperty, sortingOptions);
            sortingOverlay.Content = sortingFrame;
            mainGrid.Children.Add(sortingOverlay);

            Content = mainGrid;
        }

        private static void RegisterScopedName(INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);
            if (element.StyleId == null)
            {
                element.StyleId = name;
            }
        }

        private T FindResource<T>(string key)
        {
            object value;
            if (Resources.TryGetValue(key, out value))
            {
                return (T)value;
            }
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return (T)value;
            }
            return default(T);
        }

        private static BindingBase Translate(string key)
        {
            return ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static ImageSource LoadImage(string imageName)
        {
            return (ImageSource)((IMarkupExtension)new ImageExtension { ImageName = imageName }).ProvideValue(null);
        }

        private static Label CreateSortingLabel(string textKey, PicturesSortingType sortingType, Color textColor, Color selectedColor)
        {
            var label = new Label
            {
                FontSize = 16,
                TextColor = textColor,
                HorizontalTextAlignment = TextAlignment.Start
            };
            label.SetBinding(Label.TextProperty, Translate(textKey));

            var selectedTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("PicturesSortingType"),
                Value = sortingType
            };
            selectedTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = selectedColor });
            label.Triggers.Add(selectedTrigger);
            return label;
        }
    }
}
