/*
 * Builds the product search screen in code: a header bound to the view model's search text,
 * validate and close commands, then one grid row shared by three overlapping layers. Those layers
 * are hints and history, search results, and a loading skeleton, each shown or hidden by
 * view-model flags. Small helpers build the repeated heading, message and separator views, taking
 * colors and styles from GetResource and label text from Translate.
 */
namespace RenroFen.Forms.Pages.Catalog
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using CustomControls;
    using CustomControls.SkeletonItems;
    using Effects;
    using ViewModels.Catalog;
    using ViewModels.Items;
    using Helpers;
    using MarkupExtensions;
    using ResourceDictionaries;

    
    public partial class ProductSearchPage : BasePage<ProductSearchViewModel>
    {
        private GenericHeaderSearchView Search;
        private CollectionView collectionView;

        /// <summary>
        /// Row 1 stacks the hints, results and loading layers in one cell; the loading layer is
        /// added last so it draws on top.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            resources.MergedDictionaries.Add(new GlobalResourceDictionary());
            Resources = resources;

            var rootGrid = new Grid { RowSpacing = 0 };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Header with the search field
            Search = new GenericHeaderSearchView();
            Grid.SetRow(Search, 0);
            Search.SetBinding(GenericHeaderSearchView.SearchTextProperty, new Binding("SearchText"));
            Search.SetBinding(GenericHeaderSearchView.ValidateCommandProperty, new Binding("ValidateSearchCommand"));
            Search.SetBinding(GenericHeaderSearchView.SearchPlaceholderProperty, Translate("CatalogScreenSearchProductTitle"));
            Search.SetBinding(GenericHeaderSearchView.BackCommandProperty, new Binding("CloseCommand"));
            rootGrid.Children.Add(Search);

            // Hints and history shown before results are available
            var scrollView = new ScrollView();
            Grid.SetRow(scrollView, 1);

            var scrollContent = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Start
            };
            scrollContent.Effects.Add(new KeyboardVisibilityEffect { HasTabbar = true });

            var minimumCharactersLabel = new Label
            {
                Margin = new Thickness(16, 24, 16, 0),
                FontSize = 16,
                TextColor = GetResource<Color>("MediumGreyColor")
            };
            minimumCharactersLabel.SetBinding(Label.TextProperty, Translate("CatalogScreenSearchMinimumCharacters"));
            minimumCharactersLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("AreEnoughSearchCharacters", converter: GetResource<IValueConverter>("InverseBoolConverter")));
            scrollContent.Children.Add(minimumCharactersLabel);

            var invalidSearchLayout = new StackLayout { Spacing = 0 };
            invalidSearchLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSearchInvalid"));
            invalidSearchLayout.Children.Add(CreateTitleLabel("SearchScreenNoResultsTitle"));
            invalidSearchLayout.Children.Add(CreateMessageLabel("SearchScreenNoResultsMessage"));
            invalidSearchLayout.Children.Add(CreateSeparator(new Thickness(0, 18)));
            scrollContent.Children.Add(invalidSearchLayout);

            var indexNotPopulatedLayout = new StackLayout { Spacing = 0 };
            indexNotPopulatedLayout.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsFTSPopulated", converter: GetResource<IValueConverter>("InverseBoolConverter")));
            indexNotPopulatedLayout.Children.Add(CreateTitleLabel("SearchScreenFTSNotPopulatedTitle"));
            indexNotPopulatedLayout.Children.Add(CreateMessageLabel("SearchScreenFTSNotPopulatedMessage"));
            indexNotPopulatedLayout.Children.Add(CreateSeparator(new Thickness(0, 18)));
            scrollContent.Children.Add(indexNotPopulatedLayout);

            var historyLayout = new StackLayout { Spacing = 0 };
            historyLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("AreSearchResultsEmpty"));

            var lastSearchesSection = new StackLayout { Margin = new Thickness(16, 24, 16, 24) };
            lastSearchesSection.SetBinding(VisualElement.IsVisibleProperty, new Binding("AreLastSearchResultsVisible"));

            var lastSearchesTitle = new Label { Style = GetResource<Style>("BigBlueLabelStyle") };
            lastSearchesTitle.SetBinding(Label.TextProperty, Translate("CatalogScreenMyLastSearchesTitle"));
            lastSearchesSection.Children.Add(lastSearchesTitle);

            var lastSearchesList = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };
            lastSearchesList.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("LastSearches"));
            lastSearchesList.SetValue(BindableLayout.ItemTemplateProperty, GetResource<object>("SearchValueDataTemplate"));
            lastSearchesSection.Children.Add(lastSearchesList);
            historyLayout.Children.Add(lastSearchesSection);

            var lastViewedSection = new StackLayout();
            lastViewedSection.SetBinding(VisualElement.IsVisibleProperty, new Binding("AreLastViewedProductsVisible"));

            var lastViewedTitle = new Label
            {
                Margin = new Thickness(16, 24, 16, 16),
                Style = GetResource<Style>("BigBlueLabelStyle")
            };
            lastViewedTitle.SetBinding(Label.TextProperty, Translate("CatalogScreenRecentlyViewedTitle"));
            lastViewedSection.Children.Add(lastViewedTitle);

            var lastViewedProducts = new CollectionView
            {
                HeightRequest = 200,
                ItemTemplate = GetResource<DataTemplate>("ProductImageReferenceTemplate"),
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                ItemsLayout = LinearItemsLayout.Horizontal
            };
            lastViewedProducts.SetBinding(ItemsView.ItemsSourceProperty, new Binding("LastViewedProducts"));
            lastViewedSection.Children.Add(lastViewedProducts);
            historyLayout.Children.Add(lastViewedSection);

            scrollContent.Children.Add(historyLayout);
            scrollView.Content = scrollContent;
            rootGrid.Children.Add(scrollView);

            // Search results
            var resultsLayout = new StackLayout { Spacing = 0 };
            Grid.SetRow(resultsLayout, 1);

            var hideWhenEmptyTrigger = new DataTrigger(typeof(StackLayout))
            {
                Binding = new Binding("AreSearchResultsEmpty"),
                Value = true
            };
            hideWhenEmptyTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            resultsLayout.Triggers.Add(hideWhenEmptyTrigger);

            var showWhenNotEmptyTrigger = new DataTrigger(typeof(StackLayout))
            {
                Binding = new Binding("AreSearchResultsEmpty"),
                Value = false
            };
            showWhenNotEmptyTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            resultsLayout.Triggers.Add(showWhenNotEmptyTrigger);

            var resultsGrid = new Grid();
            resultsGrid.Effects.Add(new KeyboardVisibilityEffect());

            collectionView = new CollectionView { Margin = new Thickness(0, -1, 0, 0) };
            collectionView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("SearchResults"));
            resultsGrid.Children.Add(collectionView);

            var noResultsLayout = new StackLayout { Spacing = 0 };
            noResultsLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("AreCurrentSearchResultsEmpty"));
            noResultsLayout.Children.Add(CreateSeparator(new Thickness(0)));
            noResultsLayout.Children.Add(CreateTitleLabel("SearchScreenNoResultsTitle"));
            noResultsLayout.Children.Add(CreateMessageLabel("SearchScreenNoResultsMessage"));
            resultsGrid.Children.Add(noResultsLayout);

            resultsLayout.Children.Add(resultsGrid);
            rootGrid.Children.Add(resultsLayout);

            // Loading placeholder
            var loadingLayout = new StackLayout { BackgroundColor = Color.White };
            Grid.SetRow(loadingLayout, 1);
            loadingLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading"));

            var skeleton = new SkeletonListViewItem();
            skeleton.SetBinding(SkeletonListViewItem.IsBlinkingProperty, new Binding("IsLoading"));
            skeleton.SetValue(SkeletonListViewItem.RepeatCountProperty, 6);
            loadingLayout.Children.Add(skeleton);
            rootGrid.Children.Add(loadingLayout);

            Content = rootGrid;
        }

        /// <summary>
        /// Builds the bold 24-point dark-blue heading used by the invalid-search, unpopulated-index
        /// and no-results blocks.
        /// </summary>
        private Label CreateTitleLabel(string translationKey)
        {
            var label = new Label
            {
                Margin = new Thickness(16, 30, 0, 0),
                TextColor = GetResource<Color>("DarkBlueColor"),
                FontAttributes = FontAttributes.Bold,
                FontSize = 24
            };
            label.SetBinding(Label.TextProperty, Translate(translationKey));
            return label;
        }

        /// <summary>
        /// Builds the 16-point grey body text that sits under a heading from CreateTitleLabel.
        /// </summary>
        private Label CreateMessageLabel(string translationKey)
        {
            var label = new Label
            {
                Margin = new Thickness(16, 25, 0, 0),
                FontSize = 16,
                TextColor = GetResource<Color>("DarkGreyColor")
            };
            label.SetBinding(Label.TextProperty, Translate(translationKey));
            return label;
        }

        /// <summary>
        /// One unit high; the margin is passed in so the line can sit flush above the no-results
        /// text (0) or keep 18 units above and below in the hint blocks.
        /// </summary>
        private BoxView CreateSeparator(Thickness margin)
        {
            return new BoxView
            {
                HeightRequest = 1,
                Margin = margin,
                Color = GetResource<Color>("SmokeGreyColor")
            };
        }

        private T GetResource<T>(string key)
        {
            // Looks in the page's own dictionary first, which holds the merged global resources,
            // then falls back to the application dictionary; a key found in neither throws, and a
            // value of the wrong type fails the cast.
            if (!Resources.TryGetValue(key, out var value))
            {
                value = Application.Current.Resources[key];
            }

            return (T)value;
        }

        private static BindingBase Translate(string key)
        {
            // Calls the translate markup extension directly with no service provider, so the label
            // text stays bound to the translation key rather than being a one-off string.
            return ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
