/*
 * Builds the product list page in code. Item templates are merged into the page resources and
 * passed to a selector that renders the bound Products list. Header, tabs and content fill three
 * grid rows, and the toast and loading skeleton sit over the content row. The page dictionary is
 * merged before the first FindStaticResource call so that lookups can reach it.
 */
using System;

using RenroFen.ViewModels.Projects;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.CustomControls.SkeletonItems;
using RenroFen.Forms.DataTemplateSelectors;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.Forms.ResourceDictionaries;
using MvvmCross.ViewModels;

using FFImageLoading.Svg.Forms;
using Lottie.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
    public partial class ProjectProductListPage : BasePage<ProjectProductListViewModel>
    {
        /// <summary>
        /// Kept as fields, unlike the other controls, so they stay reachable after
        /// InitializeComponent returns.
        /// </summary>
        private Grid mainGrid;
        private ScrollView miniTabScrollView;
        private AnimationView lottieAnimation;
        private Grid toastGrid;
        private Label toastTitleLabel;

        private void InitializeComponent()
        {
            var pageResources = new ResourceDictionary();
            pageResources.MergedDictionaries.Add(new GlobalResourceDictionary());

            var productItemTemplate = new DataTemplate(new ProductItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate);
            var genericLabelItemTemplate = CreateGroupHeaderTemplate();
            var collapsibleGroupItemTemplate = CreateExpandableProductsContentTemplate();
            var wiringEmptyProjectItemTemplate = CreateToolInventoryTemplate();
            var boardEmptyProjectItemTemplate = CreateBoardsSummaryTemplate();
            var manuallyAddedEmptyProjectItemTemplate = CreateManuallyAddedTemplate();
            var manuallyAddedButtonItemTemplate = new DataTemplate(new AddProductsTemplate { root = this }.LoadDataTemplate);

            pageResources.Add("ProductItemTemplate", productItemTemplate);
            pageResources.Add("GenericLabelItemTemplate", genericLabelItemTemplate);
            pageResources.Add("CollapsibleGroupItemTemplate", collapsibleGroupItemTemplate);
            pageResources.Add("ProjectProductListWiringEmptyProjectItemTemplate", wiringEmptyProjectItemTemplate);
            pageResources.Add("ProjectProductListBoardEmptyProjectItemTemplate", boardEmptyProjectItemTemplate);
            pageResources.Add("ProjectProductListManuallyAddedEmptyProjectItemTemplate", manuallyAddedEmptyProjectItemTemplate);
            pageResources.Add("ProjectProductListManuallyAddedButtonItemTemplate", manuallyAddedButtonItemTemplate);
            Resources.Add(pageResources);

            var templateSelector = new ProjectProductListAllDataTemplateSelector
            {
                ProductItemTemplate = productItemTemplate,
                GenericLabelItemTemplate = genericLabelItemTemplate,
                ProjectProductListEmptyInventoryItemTemplate = wiringEmptyProjectItemTemplate,
                ProjectProductListEmptyDistributionBoardItemTemplate = boardEmptyProjectItemTemplate,
                ProjectProductListEmptyManuallyAddedItemTemplate = manuallyAddedEmptyProjectItemTemplate,
                ProjectProductListManuallyAddedButtonItemTemplate = manuallyAddedButtonItemTemplate,
                CollapsibleGroupItemTemplate = collapsibleGroupItemTemplate
            };
            Resources.Add("ProjectProductListAllDataTemplateSelector", templateSelector);

            mainGrid = new Grid { RowSpacing = 0 };
            // The product template finds mainGrid by name.
            NameScope.SetNameScope(this, new NameScope());
            NameScope.GetNameScope(this).RegisterName("mainGrid", mainGrid);
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Header
            var header = new GeneralHeaderView();
            Grid.SetRow(header, 0);
            header.SetBinding(GeneralHeaderView.TitleProperty, Translate("ProjectProductListScreenProductList"));
            header.SetValue(GeneralHeaderView.IsBackVisibleProperty, true);
            header.SetBinding(GeneralHeaderView.BackCommandProperty, "CloseCommand");
            mainGrid.Children.Add(header);

            // Tabs
            var tabsGrid = new Grid { RowSpacing = 0 };
            Grid.SetRow(tabsGrid, 1);
            tabsGrid.SetBinding(IsVisibleProperty, "HasDistributionBoardFeature");
            tabsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            tabsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

            miniTabScrollView = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never
            };
            Grid.SetRow(miniTabScrollView, 0);

            var tabsStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            tabsStack.Children.Add(CreateTabButton("ProjectProductListAllProducts", "IsAllProductsTabSelected", "AllProductsTabCommand", null));
            tabsStack.Children.Add(CreateTabButton("ProjectToolInventory", "IsWiringAccessoriesTabSelected", "WiringAccessoriesTabCommand", "HasWiringAccessoryFeature"));
            tabsStack.Children.Add(CreateTabButton("ProjectProductListBoard", "IsBoardTabSelected", "BoardTabCommand", "HasDistributionBoardFeature"));
            tabsStack.Children.Add(CreateTabButton("ProjectProductListManuallyAdded", "IsManuallyAddedTabSelected", "ManuallyAddedTabCommand", "HasValvovanFeature"));
            miniTabScrollView.Content = tabsStack;
            tabsGrid.Children.Add(miniTabScrollView);

            var separator = new BoxView
            {
                HeightRequest = 1,
                Color = (Color)FindStaticResource("SmokeGreyColor"),
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            Grid.SetRow(separator, 1);
            tabsGrid.Children.Add(separator);
            mainGrid.Children.Add(tabsGrid);

            // Content
            var contentGrid = new Grid();
            Grid.SetRow(contentGrid, 2);
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            lottieAnimation = new AnimationView
            {
                HeightRequest = 343,
                WidthRequest = 343,
                IsVisible = false
            };
            lottieAnimation.SetValue(AnimationView.AutoPlayProperty, true);
            lottieAnimation.SetValue(AnimationView.RepeatModeProperty, RepeatMode.Reverse);
            lottieAnimation.SetValue(AnimationView.AnimationProperty, "projects.json");
            contentGrid.Children.Add(lottieAnimation);

            var listContainer = new StackLayout { Spacing = 0 };
            Grid.SetRow(listContainer, 0);

            var bannerLabel = new Label
            {
                TextColor = Color.White,
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center,
                BackgroundColor = (Color)FindStaticResource("DarkBlueColor"),
                Padding = new Thickness(16)
            };
            bannerLabel.SetBinding(IsVisibleProperty, new Binding("BannerText",
                converter: (IValueConverter)FindStaticResource("ObjectNullityToBoolConverter"),
                converterParameter: "true"));
            bannerLabel.SetBinding(Label.TextProperty, "BannerText");
            listContainer.Children.Add(bannerLabel);

            var productsScrollView = new ScrollView();
            var productsStack = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            productsStack.SetBinding(BindableLayout.ItemsSourceProperty, "Products");
            productsStack.SetValue(BindableLayout.ItemTemplateSelectorProperty, templateSelector);
            productsStack.SetValue(StructuredItemsView.ItemsLayoutProperty, new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 16 });
            productsScrollView.Content = productsStack;
            listContainer.Children.Add(productsScrollView);
            contentGrid.Children.Add(listContainer);

            // Totals
            var totalGrid = new Grid
            {
                HeightRequest = 48,
                BackgroundColor = (Color)FindStaticResource("DarkGreyColor")
            };
            Grid.SetRow(totalGrid, 1);
            totalGrid.SetBinding(IsVisibleProperty, new Binding("TotalMessage",
                converter: (IValueConverter)FindStaticResource("ObjectNullityToBoolConverter"),
                converterParameter: "true"));

            var totalLabel = new Label
            {
                TextColor = Color.White,
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            var totalText = new FormattedString();
            var totalSpan = new Span();
            totalSpan.SetBinding(Span.TextProperty, "TotalMessage");
            totalText.Spans.Add(totalSpan);
            var publicPriceSpan = new Span
            {
                FontAttributes = FontAttributes.Italic,
                FontSize = 12
            };
            publicPriceSpan.SetBinding(Span.TextProperty, "PublicPriceMessage");
            totalText.Spans.Add(publicPriceSpan);
            totalLabel.FormattedText = totalText;
            totalGrid.Children.Add(totalLabel);
            contentGrid.Children.Add(totalGrid);
            mainGrid.Children.Add(contentGrid);

            // Toast
            toastGrid = new Grid
            {
                Margin = new Thickness(16),
                Opacity = 0,
                VerticalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = (Color)FindStaticResource("LightBlueColor"),
                ColumnSpacing = 0,
                RowSpacing = 0,
                InputTransparent = true
            };
            Grid.SetRow(toastGrid, 2);
            toastGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            toastGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(72) });
            toastGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var toastImage = new SvgCachedImage
            {
                Source = (ImageSource)((IMarkupExtension)new ImageExtension { ImageName = "ToastCheck" }).ProvideValue(null),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 24,
                HeightRequest = 20
            };
            Grid.SetRow(toastImage, 0);
            Grid.SetColumn(toastImage, 0);
            Grid.SetRowSpan(toastImage, 2);
            toastGrid.Children.Add(toastImage);

            toastTitleLabel = new Label
            {
                Margin = new Thickness(0, 14, 16, 14),
                TextColor = Color.White,
                FontSize = 16,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(toastTitleLabel, 0);
            Grid.SetColumn(toastTitleLabel, 1);
            toastGrid.Children.Add(toastTitleLabel);
            mainGrid.Children.Add(toastGrid);

            // Loading placeholder
            var skeleton = new SkeletonProductListViewItem { BackgroundColor = Color.White };
            skeleton.SetBinding(SkeletonProductListViewItem.IsBlinkingProperty, "IsLoading");
            skeleton.SetBinding(IsVisibleProperty, "IsLoading");
            Grid.SetRow(skeleton, 2);
            skeleton.SetValue(SkeletonProductListViewItem.RepeatCountProperty, 8);
            mainGrid.Children.Add(skeleton);

            Content = mainGrid;
        }

        private GenericTabButtonView CreateTabButton(string titleKey, string isSelectedPath, string commandPath, string isVisiblePath)
        {
            var tabButton = new GenericTabButtonView();
            tabButton.SetBinding(GenericTabButtonView.TitleProperty, Translate(titleKey));
            tabButton.SetBinding(GenericTabButtonView.IsSelectedProperty, isSelectedPath);
            tabButton.SetBinding(TapHelper.CommandProperty, commandPath);
            // A null path leaves the tab always visible, as for the all-products tab.
            if (isVisiblePath != null)
            {
                tabButton.SetBinding(IsVisibleProperty, isVisiblePath);
            }
            tabButton.IsSelectedChanged += GenericTabButtonView_IsSelectedChanged;
            return tabButton;
        }

        /// <summary>
        /// The extension is given no service provider, so the key alone picks the translated text.
        /// </summary>
        private static BindingBase Translate(string key)
        {
            return ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private object FindStaticResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            // Falls back to application resources, and the indexer throws if neither dictionary
            // holds the key.
            return Application.Current.Resources[key];
        }
    }
}
