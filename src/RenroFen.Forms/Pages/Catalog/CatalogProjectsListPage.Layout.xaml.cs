/*
 * Builds the page's visual tree in code. InitializeComponent sets up the resources, then a white
 * root grid with a header in row 0 and two overlapping grids in row 1. One grid is an empty-state
 * panel and the other a searchable project list. Each grid's visibility binds to the view model's
 * ProjectsList through the same nullity converter, with parameters "false" and "true". The helpers
 * at the end feed every builder: Translate binds text, GetImage loads SVG sources, and GetResource
 * looks up colours, styles and converters. Both add buttons route taps to CreateProjectCommand.
 */
using System;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.Effects;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.Forms.ResourceDictionaries;
using RenroFen.ViewModels.Catalog;
using RenroFen.ViewModels.Items;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Catalog
{
    public partial class CatalogProjectsListPage : BasePage<CatalogProjectsListViewModel>
    {
        /// <summary>
        /// Root grid, assigned to Content at the end of InitializeComponent; its single star column
        /// lets both row-1 grids span the full width.
        /// </summary>
        private Grid header;
        /// <summary>
        /// Assigned in CreateProjectsListView; held in a field rather than a local.
        /// </summary>
        private GenericSearchBarView SearchBarView;
        private CollectionView collectionView;

        /// <summary>
        /// Resources must be created and merged before the builder methods run, because GetResource
        /// reads Resources first; a null dictionary there would throw instead of falling through to
        /// the application resources.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();
            Resources.MergedDictionaries.Add(new GlobalResourceDictionary());

            header = new Grid
            {
                RowSpacing = 0,
                BackgroundColor = Color.White,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            var headerView = new GeneralHeaderView();
            Grid.SetRow(headerView, 0);
            headerView.SetBinding(GeneralHeaderView.TitleProperty, Translate("ValvovanProductScreenAddToAProject"));
            headerView.SetValue(GeneralHeaderView.IsCloseVisibleProperty, true);
            headerView.SetBinding(GeneralHeaderView.CloseCommandProperty, "CloseCommand");
            header.Children.Add(headerView);

            header.Children.Add(CreateEmptyProjectsView());
            header.Children.Add(CreateProjectsListView());

            Content = header;
        }

        /// <summary>
        /// Rows run top to bottom: subtitle, a fixed 30-unit gap, the benefits text, and a star row
        /// that soaks up the spare height. That pushes the last three rows down: the prompt, a
        /// 28-unit arrow row and a 60-unit button row. The star first column takes the leftover
        /// width, so the two auto columns sit at the right edge.
        /// </summary>
        private Grid CreateEmptyProjectsView()
        {
            var emptyGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(16, 24, 16, 16),
                ColumnSpacing = 0,
                RowSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(30) },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(28) },
                    new RowDefinition { Height = new GridLength(60) }
                }
            };
            Grid.SetRow(emptyGrid, 1);
            Grid.SetColumn(emptyGrid, 0);
            // Same binding source and converter as the list grid, with the opposite parameter.
            emptyGrid.SetBinding(IsVisibleProperty, new Binding("ProjectsList", converter: GetResource<IValueConverter>("ObjectNullityToBoolConverter"), converterParameter: "false"));

            var subtitleLabel = new Label
            {
                TextColor = GetResource<Color>("DarkGreyColor"),
                FontAttributes = FontAttributes.Bold,
                FontSize = 16
            };
            Grid.SetRow(subtitleLabel, 0);
            // Spanning all three columns lets the text use the full width instead of only the star
            // column.
            Grid.SetColumnSpan(subtitleLabel, 3);
            subtitleLabel.SetBinding(Label.TextProperty, Translate("TabProjectsEmptySubtitle"));
            emptyGrid.Children.Add(subtitleLabel);

            var subtitleSpacer = new BoxView();
            Grid.SetRow(subtitleSpacer, 1);
            Grid.SetColumnSpan(subtitleSpacer, 3);
            emptyGrid.Children.Add(subtitleSpacer);

            // The title and the four benefit lines go into one FormattedString, so a single label
            // wraps them as one block. The newline spans separate the lines, giving five lines.
            var benefitsTitleSpan = CreateTranslatedSpan("TabProjectsNewProjectBenefits");
            benefitsTitleSpan.FontAttributes = FontAttributes.Bold;
            benefitsTitleSpan.FontSize = 16;

            var benefitsText = new FormattedString();
            benefitsText.Spans.Add(benefitsTitleSpan);
            benefitsText.Spans.Add(new Span { Text = Environment.NewLine });
            benefitsText.Spans.Add(CreateTranslatedSpan("TabProjectsMakeInventories"));
            benefitsText.Spans.Add(new Span { Text = Environment.NewLine });
            benefitsText.Spans.Add(CreateTranslatedSpan("TabProjectsCreateProductLists"));
            benefitsText.Spans.Add(new Span { Text = Environment.NewLine });
            benefitsText.Spans.Add(CreateTranslatedSpan("TabProjectsPrintLabels"));
            benefitsText.Spans.Add(new Span { Text = Environment.NewLine });
            benefitsText.Spans.Add(CreateTranslatedSpan("TabProjectsPrintWiringDiagram"));

            var benefitsLabel = new Label
            {
                TextColor = GetResource<Color>("DarkGreyColor"),
                FontSize = 16,
                LineHeight = 1.2,
                FormattedText = benefitsText
            };
            Grid.SetRow(benefitsLabel, 2);
            Grid.SetColumnSpan(benefitsLabel, 3);
            emptyGrid.Children.Add(benefitsLabel);

            // Fills row 3 so the prompt, arrow and button below stay at the bottom of the panel
            // however short the text above is.
            var benefitsSpacer = new BoxView { VerticalOptions = LayoutOptions.FillAndExpand };
            Grid.SetRow(benefitsSpacer, 3);
            Grid.SetColumnSpan(benefitsSpacer, 3);
            emptyGrid.Children.Add(benefitsSpacer);

            var startCreatingLabel = new Label
            {
                TextColor = GetResource<Color>("DarkBlueColor"),
                Margin = new Thickness(0, 0, 16, 0),
                HorizontalOptions = LayoutOptions.End,
                FontAttributes = FontAttributes.Bold,
                FontSize = 18,
                WidthRequest = 150
            };
            Grid.SetRow(startCreatingLabel, 4);
            Grid.SetColumn(startCreatingLabel, 1);
            startCreatingLabel.SetBinding(Label.TextProperty, Translate("TabProjectsStartCreating"));
            emptyGrid.Children.Add(startCreatingLabel);

            var arrowImage = new SvgCachedImage
            {
                Source = GetImage("ArrowBlue"),
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = 28,
                HeightRequest = 28
            };
            Grid.SetRow(arrowImage, 5);
            // Column 1 with End alignment puts the arrow at the right edge of column 1. The button
            // in the next row is in column 2, so the arrow sits just up and left of it.
            Grid.SetColumn(arrowImage, 1);
            emptyGrid.Children.Add(arrowImage);

            var addButton = new SvgCachedImage
            {
                Source = GetImage("BigAddOrange"),
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = 60,
                HeightRequest = 60,
                AutomationId = "AddProjectButton"
            };
            Grid.SetRow(addButton, 6);
            Grid.SetColumn(addButton, 2);
            // Tap handling comes from the attached TapHelper command rather than a gesture
            // recognizer declared here.
            addButton.SetBinding(TapHelper.CommandProperty, "CreateProjectCommand");
            emptyGrid.Children.Add(addButton);

            return emptyGrid;
        }

        /// <summary>
        /// Row 0 is sized to its content and holds the 48-unit search bar; row 1 takes the
        /// remaining height for the collection.
        /// </summary>
        private Grid CreateProjectsListView()
        {
            var listGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0,
                RowSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            Grid.SetRow(listGrid, 1);
            Grid.SetColumn(listGrid, 0);
            listGrid.SetBinding(IsVisibleProperty, new Binding("ProjectsList", converter: GetResource<IValueConverter>("ObjectNullityToBoolConverter"), converterParameter: "true"));
            listGrid.Effects.Add(new KeyboardVisibilityEffect { IsEnabledOnAndroid = false });

            SearchBarView = new GenericSearchBarView { HeightRequest = 48 };
            Grid.SetRow(SearchBarView, 0);
            SearchBarView.SetBinding(GenericSearchBarView.SearchTextProperty, "SearchText");
            SearchBarView.SetBinding(GenericSearchBarView.SearchPlaceholderProperty, Translate("ProjectsScreenSearchProjectTitle"));
            listGrid.Children.Add(SearchBarView);

            collectionView = new CollectionView
            {
                ItemTemplate = new DataTemplate(CreateProjectItemView)
            };
            Grid.SetRow(collectionView, 1);
            collectionView.SetBinding(ItemsView.ItemsSourceProperty, "ProjectsList");
            listGrid.Children.Add(collectionView);

            var noResultsLayout = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(16, 88, 16, 16)
            };
            // Shown when HasSearchResults is false; the inverse converter flips the flag so the
            // message replaces an empty result list.
            noResultsLayout.SetBinding(IsVisibleProperty, new Binding("HasSearchResults", converter: GetResource<IValueConverter>("InverseBoolConverter")));

            var noResultsTitle = new Label { Style = GetResource<Style>("BigBlueLabelStyle") };
            noResultsTitle.SetBinding(Label.TextProperty, Translate("ProjectScreenSearchNoResultsTitle"));
            noResultsLayout.Children.Add(noResultsTitle);

            var noResultsMessage = new Label
            {
                Margin = new Thickness(0, 30, 0, 0),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = GetResource<Color>("DarkGreyColor"),
                FontSize = 16
            };
            noResultsMessage.SetBinding(Label.TextProperty, Translate("ProjectScreenSearchNoResultsMessage"));
            noResultsLayout.Children.Add(noResultsMessage);

            listGrid.Children.Add(noResultsLayout);

            var addButton = new SvgCachedImage
            {
                Source = GetImage("BigAddOrange"),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 16, 16),
                WidthRequest = 60,
                HeightRequest = 60,
                AutomationId = "AddProjectButton"
            };
            // Placed in the collection's row with End alignment and a 16-unit margin, the button
            // floats over the list's bottom-right corner. It is added after the collection, so it
            // draws above the items.
            Grid.SetRow(addButton, 1);
            addButton.SetBinding(TapHelper.CommandProperty, "CreateProjectCommand");
            listGrid.Children.Add(addButton);

            return listGrid;
        }

        /// <summary>
        /// Uses a binding rather than fixed text, so each span takes its text from the translation
        /// binding and not from a one-time string.
        /// </summary>
        private static Span CreateTranslatedSpan(string key)
        {
            var span = new Span();
            span.SetBinding(Span.TextProperty, Translate(key));
            return span;
        }

        private static BindingBase Translate(string key)
        {
            // Runs the TranslateExtension from code by calling ProvideValue with no service
            // provider. The BindingBase it returns can be passed straight to SetBinding.
            return ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static ImageSource GetImage(string imageName)
        {
            // The extension returns object, so the result is cast. A non-ImageSource value would
            // throw InvalidCastException here.
            return (ImageSource)((IMarkupExtension)new ImageExtension { ImageName = imageName }).ProvideValue(null);
        }

        private T GetResource<T>(string key)
        {
            // Looks in the page dictionary first, including the merged GlobalResourceDictionary,
            // then in the application's resources. The null-conditional calls with == true treat a
            // missing application or dictionary as a miss.
            if (Resources.TryGetValue(key, out var value) || Application.Current?.Resources?.TryGetValue(key, out value) == true)
                return (T)value;
            // A miss yields default(T), which is null for converters and styles and the default
            // struct for Color, instead of throwing.
            return default(T);
        }
    }
}
