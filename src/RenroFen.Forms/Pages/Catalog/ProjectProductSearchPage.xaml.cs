/*
 * Builds the product search page in code: a header search field in row 0, and in row 1 a scroll
 * view of hints, last searches and recently viewed products, then the result list, then a loading
 * overlay. Each block shows or hides through boolean view model properties reached via the page's
 * binding context. Colors, styles, converters and templates come from FindResource, which looks in
 * the page's resources first. Result rows are built by a template object that reaches the page
 * through its root field.
 */
using System.Collections.Generic;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.CustomControls.SkeletonItems;
using RenroFen.Forms.Effects;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.Forms.Pages;
using RenroFen.Forms.ResourceDictionaries;
using RenroFen.ViewModels.Catalog;
using RenroFen.ViewModels.Items;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Catalog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectProductSearchPage : BasePage<ProjectProductSearchViewModel>
    {
        private GenericHeaderSearchView Search;
        /// <summary>
        /// LoadDataTemplate uses this as a binding source, so it is assigned right after the
        /// results template is attached, before any row can be built.
        /// </summary>
        private CollectionView collectionView;

        public ProjectProductSearchPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds one search result row, as ProductSearchPage does: the page's search text and
        /// validate command are reached through collectionView, the row's context being its item.
        /// </summary>
        private sealed class SearchResultTemplate
        {
            internal object[] parentValues;

            internal ProjectProductSearchPage root;

            internal object LoadDataTemplate()
            {
                var item = new GenericSearchResultItem();
                item.SetBinding(GenericSearchResultItem.SearchResultProperty, new Binding(nameof(GenericSearchResultItemViewModel.SearchResult)));
                // The source is the results collection view, so this path resolves against the
                // page's view model that the view inherits, not against the row's own item.
                item.SetBinding(GenericSearchResultItem.SearchTextProperty, new Binding("BindingContext.SearchText", source: root.collectionView));
                item.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.ValidateSearchCommand", source: root.collectionView));
                // The "." path passes the row's own item view model as the parameter of the page's
                // validate command.
                item.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));
                return item;
            }
        }

        /// <summary>
        /// Resources must be assigned before any FindResource call below, or the global keys are
        /// looked up only in the application. Children of row 1 stack in the order they are added,
        /// so the white loading layout, added last, covers the results while IsLoading is true.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            resources.MergedDictionaries.Add(new GlobalResourceDictionary());
            Resources = resources;

            var mainGrid = new Grid { RowSpacing = 0 };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Header with the search field
            var searchView = new GenericHeaderSearchView();
            Grid.SetRow(searchView, 0);
            searchView.SetBinding(GenericHeaderSearchView.SearchTextProperty, "SearchText");
            searchView.SetBinding(GenericHeaderSearchView.ValidateCommandProperty, "ValidateSearchCommand");
            searchView.SetBinding(GenericHeaderSearchView.SearchPlaceholderProperty, Translate("CatalogScreenSearchProductTitle"));
            searchView.SetBinding(GenericHeaderSearchView.BackCommandProperty, "CloseCommand");
            mainGrid.Children.Add(searchView);
            Search = searchView;

            // Hints, last searches and recently viewed products
            var scrollView = new ScrollView();
            Grid.SetRow(scrollView, 1);
            var scrollContent = new StackLayout { Spacing = 0, VerticalOptions = LayoutOptions.Start };
            scrollContent.Effects.Add(new KeyboardVisibilityEffect { HasTabbar = true, IsEnabledOnAndroid = false });

            var minimumCharactersLabel = new Label
            {
                Margin = new Thickness(16, 24, 16, 0),
                FontSize = 16,
                TextColor = (Color)FindResource("MediumGreyColor")
            };
            minimumCharactersLabel.SetBinding(Label.TextProperty, Translate("CatalogScreenSearchMinimumCharacters"));
            minimumCharactersLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("AreEnoughSearchCharacters", converter: (IValueConverter)FindResource("InverseBoolConverter")));
            scrollContent.Children.Add(minimumCharactersLabel);

            var invalidSearchLayout = new StackLayout { Spacing = 0 };
            invalidSearchLayout.SetBinding(VisualElement.IsVisibleProperty, "IsSearchInvalid");
            invalidSearchLayout.Children.Add(CreateTitleLabel("SearchScreenNoResultsTitle"));
            invalidSearchLayout.Children.Add(CreateMessageLabel("SearchScreenNoResultsMessage"));
            invalidSearchLayout.Children.Add(CreateSeparator(new Thickness(0, 18)));
            scrollContent.Children.Add(invalidSearchLayout);

            var indexNotReadyLayout = new StackLayout { Spacing = 0 };
            indexNotReadyLayout.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsFTSPopulated", converter: (IValueConverter)FindResource("InverseBoolConverter")));
            indexNotReadyLayout.Children.Add(CreateTitleLabel("SearchScreenFTSNotPopulatedTitle"));
            indexNotReadyLayout.Children.Add(CreateMessageLabel("SearchScreenFTSNotPopulatedMessage"));
            indexNotReadyLayout.Children.Add(CreateSeparator(new Thickness(0, 18)));
            scrollContent.Children.Add(indexNotReadyLayout);

            var historyLayout = new StackLayout { Spacing = 0 };
            historyLayout.SetBinding(VisualElement.IsVisibleProperty, "AreSearchResultsEmpty");

            var lastSearchesLayout = new StackLayout { Margin = new Thickness(16, 24, 16, 24) };
            lastSearchesLayout.SetBinding(VisualElement.IsVisibleProperty, "AreLastSearchResultsVisible");
            var lastSearchesTitle = new Label { Style = (Style)FindResource("BigBlueLabelStyle") };
            lastSearchesTitle.SetBinding(Label.TextProperty, Translate("CatalogScreenMyLastSearchesTitle"));
            lastSearchesLayout.Children.Add(lastSearchesTitle);
            var lastSearchesList = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0 };
            lastSearchesList.SetBinding(BindableLayout.ItemsSourceProperty, "LastSearches");
            lastSearchesList.SetValue(BindableLayout.ItemTemplateProperty, FindResource("SearchValueDataTemplate"));
            lastSearchesLayout.Children.Add(lastSearchesList);
            historyLayout.Children.Add(lastSearchesLayout);

            var lastViewedLayout = new StackLayout();
            lastViewedLayout.SetBinding(VisualElement.IsVisibleProperty, "AreLastViewedProductsVisible");
            var lastViewedTitle = new Label
            {
                Margin = new Thickness(16, 24, 16, 16),
                Style = (Style)FindResource("BigBlueLabelStyle")
            };
            lastViewedTitle.SetBinding(Label.TextProperty, Translate("CatalogScreenRecentlyViewedTitle"));
            lastViewedLayout.Children.Add(lastViewedTitle);
            var lastViewedProductsView = new CollectionView
            {
                HeightRequest = 200,
                ItemTemplate = (DataTemplate)FindResource("ProductImageReferenceTemplate"),
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal)
            };
            lastViewedProductsView.SetBinding(ItemsView.ItemsSourceProperty, "LastViewedProducts");
            lastViewedLayout.Children.Add(lastViewedProductsView);
            historyLayout.Children.Add(lastViewedLayout);

            scrollContent.Children.Add(historyLayout);
            scrollView.Content = scrollContent;
            mainGrid.Children.Add(scrollView);

            // Search results
            var resultsLayout = new StackLayout { Spacing = 0 };
            Grid.SetRow(resultsLayout, 1);
            resultsLayout.Triggers.Add(CreateResultsVisibilityTrigger("True", false));
            resultsLayout.Triggers.Add(CreateResultsVisibilityTrigger("False", true));

            var resultsGrid = new Grid();
            var resultsView = new CollectionView();
            resultsView.SetBinding(ItemsView.ItemsSourceProperty, "SearchResults");
            var resultTemplate = new DataTemplate();
            ((IDataTemplate)resultTemplate).LoadTemplate = new ProjectProductSearchPage.SearchResultTemplate
            {
                parentValues = new object[]
                {
                    resultTemplate,
                    resultsView,
                    resultsGrid,
                    resultsLayout,
                    mainGrid,
                    this
                },
                root = this
            }.LoadDataTemplate;
            resultsView.ItemTemplate = resultTemplate;
            resultsGrid.Children.Add(resultsView);
            collectionView = resultsView;

            var noResultsLayout = new StackLayout { Spacing = 0 };
            noResultsLayout.SetBinding(VisualElement.IsVisibleProperty, "AreCurrentSearchResultsEmpty");
            noResultsLayout.Children.Add(CreateSeparator(new Thickness()));
            noResultsLayout.Children.Add(CreateTitleLabel("SearchScreenNoResultsTitle"));
            noResultsLayout.Children.Add(CreateMessageLabel("SearchScreenNoResultsMessage"));
            resultsGrid.Children.Add(noResultsLayout);

            resultsLayout.Children.Add(resultsGrid);
            mainGrid.Children.Add(resultsLayout);

            // Loading placeholder
            var loadingLayout = new StackLayout { BackgroundColor = Color.White };
            Grid.SetRow(loadingLayout, 1);
            loadingLayout.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            var skeletonItem = new SkeletonListViewItem();
            skeletonItem.SetBinding(SkeletonListViewItem.IsBlinkingProperty, "IsLoading");
            skeletonItem.SetValue(SkeletonListViewItem.RepeatCountProperty, 6);
            loadingLayout.Children.Add(skeletonItem);
            mainGrid.Children.Add(loadingLayout);

            Content = mainGrid;
        }

        private Label CreateTitleLabel(string textKey)
        {
            // Every title gets the same left and top margin, color, bold weight and size, so
            // titles in different blocks line up.
            var label = new Label
            {
                Margin = new Thickness(16, 30, 0, 0),
                TextColor = (Color)FindResource("DarkBlueColor"),
                FontAttributes = FontAttributes.Bold,
                FontSize = 24
            };
            // Binding through Translate lets the text follow the key's translation instead of a
            // fixed string.
            label.SetBinding(Label.TextProperty, Translate(textKey));
            return label;
        }

        private Label CreateMessageLabel(string textKey)
        {
            var label = new Label
            {
                Margin = new Thickness(16, 25, 0, 0),
                FontSize = 16,
                TextColor = (Color)FindResource("DarkGreyColor")
            };
            label.SetBinding(Label.TextProperty, Translate(textKey));
            return label;
        }

        private BoxView CreateSeparator(Thickness margin)
        {
            // A 1-unit-high gray line; the caller's margin sets the spacing, for example
            // Thickness(0, 18) leaves 18 above and below.
            return new BoxView
            {
                HeightRequest = 1,
                Margin = margin,
                Color = (Color)FindResource("SmokeGreyColor")
            };
        }

        /// <summary>
        /// Two of these triggers make the results layout the inverse of AreSearchResultsEmpty, so
        /// only one of the history scroll view and the results share row 1. The value is compared
        /// as the strings "True" and "False".
        /// </summary>
        private static DataTrigger CreateResultsVisibilityTrigger(string emptyValue, bool isVisible)
        {
            var trigger = new DataTrigger(typeof(StackLayout))
            {
                Binding = new Binding("AreSearchResultsEmpty"),
                Value = emptyValue
            };
            // While the bound value matches, IsVisible takes this setting; if neither trigger
            // matches, the layout keeps its own IsVisible value.
            trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = isVisible });
            return trigger;
        }

        private static BindingBase Translate(string textKey)
        {
            // Runs the translate markup extension outside XAML, passing no service provider, and
            // returns the binding it produces for the key.
            return ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = textKey }).ProvideValue(null);
        }

        /// <summary>
        /// Page resources win over application resources. A missing key throws instead of returning
        /// null, so a failing cast never hides the typo.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources.TryGetValue(key, out object value))
            {
                return value;
            }
            // If there is no current application, lookup skips straight to the exception.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            throw new KeyNotFoundException($"Resource '{key}' was not found.");
        }
    }
}
