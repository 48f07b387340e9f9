/*
 * Builds the catalog tab page in code: it registers resources, then lays out a scroll view holding
 * a title, a search bar, recently viewed products, a category list and a discover section. A
 * header is drawn above the first grid row. Measured heights of the title, search container,
 * scroll content and header feed bindings between the header, its spacer and the bottom padding.
 */
using RenroFen.Forms.Converters;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.DataTemplateSelectors;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.Forms.ResourceDictionaries;
using RenroFen.ViewModels.Catalog;
using RenroFen.ViewModels.Items;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace RenroFen.Forms.Pages.Catalog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CatalogTabPage : BasePage<CatalogTabViewModel>  
    {
        private CustomScrollView scrollView;
        private StackLayout stackLayoutScroll;
        private Label titleLabel;
        private StackLayout searchBarContainer;
        private GenericSearchBarView searchBar;
        private StackLayout stackLayout;
        private ContentView bottomContentView;
        /// <summary>
        /// Added to the grid after the scroll view, which spans both rows, so it draws on top of
        /// the scroll content. Its Height sizes the top spacer.
        /// </summary>
        private GenericSmallHeader headerView;

        /// <summary>
        /// Builds the page in code: resources must be registered before the named elements below,
        /// which look up the templates, selector and converter.
        /// </summary>
        private void InitializeComponent()
        {
            BindingBase Translate(string key) =>
                ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null);

            T FindResource<T>(string key)
            {
                if (Resources.TryGetValue(key, out var value)
                    || (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value)))
                {
                    return (T)value;
                }
                return default(T);
            }

            // Page resources
            var bottomContentHeightConverter = new BottomContentHeightConverter { IsTopContentIncluded = false };
            var pageResources = new ResourceDictionary();
            pageResources.MergedDictionaries.Add(new GlobalResourceDictionary());
            pageResources.Add("BottomContentHeightConverter", bottomContentHeightConverter);
            Resources.Add(pageResources);

            var expandableCategoryItemDataTemplate = CreateCategoryTemplate();
            Resources.Add("ExpandableCategoryItemDataTemplate", expandableCategoryItemDataTemplate);

            var genericCategoryItemTemplate = new DataTemplate(CreateCategoryView);
            Resources.Add("GenericCategoryItemTemplate", genericCategoryItemTemplate);

            var categoryTemplateSelector = new CatalogCategoryDataTemplateSelector
            {
                GenericCategoryDataTemplate = genericCategoryItemTemplate,
                ExpandableCategoryDataTemplate = expandableCategoryItemDataTemplate
            };
            Resources.Add("CatalogCategoryDataTemplateSelector", categoryTemplateSelector);

            // Named elements
            scrollView = new CustomScrollView();
            stackLayoutScroll = new StackLayout { Spacing = 0 };
            titleLabel = new Label();
            searchBarContainer = new StackLayout();
            searchBar = new GenericSearchBarView();
            stackLayout = new StackLayout { Spacing = 0 };
            // The category templates find stackLayout by name.
            NameScope.SetNameScope(this, new NameScope());
            NameScope.GetNameScope(this).RegisterName("stackLayout", stackLayout);
            bottomContentView = new ContentView();
            headerView = new GenericSmallHeader();

            // Root grid
            var grid = new Grid { RowSpacing = 0 };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            Grid.SetRow(scrollView, 0);
            Grid.SetRowSpan(scrollView, 2);

            var scrollContent = new StackLayout { Spacing = 0 };

            // Space reserved for the floating header
            var headerSpacer = new ContentView();
            headerSpacer.SetBinding(VisualElement.HeightRequestProperty, new Binding("Height", source: headerView));
            stackLayoutScroll.Children.Add(headerSpacer);

            // Title
            titleLabel.SetBinding(Label.TextProperty, Translate("TabTypeCatalog"));
            titleLabel.Margin = new Thickness(16, 0);
            titleLabel.TextColor = FindResource<Color>("DarkGreyColor");
            titleLabel.FontSize = 32;
            titleLabel.FontAttributes = FontAttributes.Bold;
            titleLabel.VerticalOptions = LayoutOptions.Start;
            titleLabel.HorizontalOptions = LayoutOptions.Start;
            titleLabel.MaxLines = 1;
            titleLabel.LineBreakMode = LineBreakMode.TailTruncation;
            stackLayoutScroll.Children.Add(titleLabel);

            // Search bar
            searchBar.Margin = new Thickness(16, 20, 16, 16);
            searchBar.SetValue(GenericSearchBarView.IsEditableProperty, false);
            searchBar.SetValue(GenericSearchBarView.IsUnderLineVisibleProperty, false);
            searchBar.SetBinding(GenericSearchBarView.SearchPlaceholderProperty, Translate("CatalogScreenSearchProductTitle"));
            searchBar.SetBinding(GenericSearchBarView.TapCommandProperty, new Binding("GoToSearchProductPageCommand"));
            searchBar.AutomationId = "headerSearch";
            searchBarContainer.Children.Add(searchBar);
            stackLayoutScroll.Children.Add(searchBarContainer);

            // Recently viewed products
            var recentlyViewedLayout = new StackLayout();
            recentlyViewedLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("LastViewedProducts.Count", converter: FindResource<IValueConverter>("IntToBoolConverter"))
            {
                FallbackValue = "False"
            });
            recentlyViewedLayout.BackgroundColor = FindResource<Color>("LightGreyColor");

            var recentlyViewedLabel = new Label { Margin = new Thickness(16, 24, 16, 16) };
            recentlyViewedLabel.SetBinding(Label.TextProperty, Translate("CatalogScreenRecentlyViewedTitle"));
            recentlyViewedLabel.Style = FindResource<Style>("BigBlueLabelStyle");
            recentlyViewedLayout.Children.Add(recentlyViewedLabel);

            var recentlyViewedCollection = new CollectionView
            {
                ItemTemplate = FindResource<DataTemplate>("ProductImageReferenceTemplate"),
                HeightRequest = 180,
                Margin = new Thickness(8, 0, 8, 24),
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                ItemsLayout = LinearItemsLayout.Horizontal
            };
            recentlyViewedCollection.SetBinding(ItemsView.ItemsSourceProperty, new Binding("LastViewedProducts"));
            recentlyViewedLayout.Children.Add(recentlyViewedCollection);
            stackLayoutScroll.Children.Add(recentlyViewedLayout);

            // All products
            var allProductsLabel = new Label { Margin = new Thickness(16, 24, 16, 16) };
            allProductsLabel.SetBinding(Label.TextProperty, Translate("CatalogScreenAllProductTitle"));
            allProductsLabel.Style = FindResource<Style>("BigBlueLabelStyle");
            stackLayoutScroll.Children.Add(allProductsLabel);

            BindableLayout.SetItemTemplateSelector(stackLayout, categoryTemplateSelector);
            stackLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Categories"));
            stackLayout.Orientation = StackOrientation.Vertical;
            stackLayoutScroll.Children.Add(stackLayout);

            // Discover
            var discoverLayout = new StackLayout { Spacing = 0 };
            discoverLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasDiscoverContent"));

            var discoverLabel = new Label { Margin = new Thickness(16, 24, 16, 16) };
            discoverLabel.SetBinding(Label.TextProperty, Translate("CatalogScreenDiscoverTitle"));
            discoverLabel.Style = FindResource<Style>("BigBlueLabelStyle");
            discoverLayout.Children.Add(discoverLabel);

            var documentationView = new GenericImageTitleView();
            documentationView.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasDocumentationContent"));
            documentationView.ImageSource = ((FileImageSource)((IMarkupExtension)new ImageExtension { ImageName = "Documentation" }).ProvideValue(null)).File;
            documentationView.SetBinding(GenericImageTitleView.TitleProperty, Translate("GlobalDocumentationTitle"));
            documentationView.SetBinding(TapHelper.CommandProperty, new Binding("GoToDocumentationCommand"));
            discoverLayout.Children.Add(documentationView);

            var separator = new BoxView
            {
                HeightRequest = 1,
                Color = FindResource<Color>("SmokeGreyColor"),
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(16, 0)
            };
            discoverLayout.Children.Add(separator);
            stackLayoutScroll.Children.Add(discoverLayout);

            scrollContent.Children.Add(stackLayoutScroll);

            // Bottom padding so the header can collapse
            var bottomHeightBinding = new MultiBinding { Converter = bottomContentHeightConverter };
            bottomHeightBinding.Bindings.Add(new Binding("Height", source: scrollView));
            bottomHeightBinding.Bindings.Add(new Binding("Height", source: stackLayoutScroll));
            bottomHeightBinding.Bindings.Add(new Binding("Height", source: headerView));
            bottomContentView.SetBinding(VisualElement.HeightRequestProperty, bottomHeightBinding);
            scrollContent.Children.Add(bottomContentView);

            scrollView.Content = scrollContent;
            grid.Children.Add(scrollView);

            // Floating header
            Grid.SetRow(headerView, 0);
            headerView.SetBinding(GenericSmallHeader.TitleHeightProperty, new Binding("Height", source: titleLabel));
            headerView.SetBinding(GenericSmallHeader.SearchHeightProperty, new Binding("Height", source: searchBarContainer));
            headerView.SetBinding(GenericSmallHeader.SearchCommandProperty, new Binding("GoToSearchProductPageCommand"));
            headerView.SetBinding(GenericSmallHeader.TitleProperty, Translate("TabTypeCatalog"));
            headerView.SetValue(GenericSmallHeader.HasSearchProperty, true);
            grid.Children.Add(headerView);

            Content = grid;
        }
    }
}
