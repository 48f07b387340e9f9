/*
 * Builds the whole page in code. A header has back and three-dot commands, and a single selected
 * board tab sits below it. Rails are listed in a vertical scroll through a bindable template, and
 * a footer holds the product guide, complements and validate actions. Product properties and a
 * "more" menu lie as overlays over all three rows. Texts and images are resolved through
 * ProvideValue, and the rail scroll view and ghost footer are exposed to the base page through two
 * overrides.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using MvvmCross;
using MvvmCross.Forms.Presenters.Attributes;
using MvvmCross.ViewModels;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.Forms.ResourceDictionaries;
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;
namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
[XamlCompilation(XamlCompilationOptions.Compile)]
[XamlFilePath("Pages/Projects/DistributionBoard/CommunicationBoxMainCustomizationPage.xaml")]
public partial class CommunicationBoxMainCustomizationPage : BaseRailedBoardMainPage<CommunicationBoxMainCustomizationViewModel>
{
    /// <summary>
    /// Fields kept for code-behind access, as named XAML elements would be.
    /// </summary>
    private GeneralHeaderView header;
    private ScrollView miniTabScrollView;
    private ScrollView mainScrollView;
    private StackLayout collectionView;
    private BoxView ghostFooter;

    /// <summary>
    /// Null until InitializeComponent has assigned the field, so the base page should read it only
    /// after the page is built.
    /// </summary>
    protected override ScrollView MainScrollView => mainScrollView;

    /// <summary>
    /// The ghost footer is the auto-height row under the rails, inside the scroll view rather than
    /// in the fixed footer.
    /// </summary>
    protected override VisualElement GhostFooter => ghostFooter;

    private void InitializeComponent()
    {
        Resources = new ResourceDictionary();
        Resources.MergedDictionaries.Add(new GlobalResourceDictionary());

        var rootGrid = new Grid { RowSpacing = 0 };
        rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

        header = new GeneralHeaderView();
        Grid.SetRow(header, 0);
        header.SetBinding(GeneralHeaderView.TitleProperty, Translate("CommunicationBoxTitle", header, GeneralHeaderView.TitleProperty));
        header.SetValue(GeneralHeaderView.IsBackVisibleProperty, true);
        header.SetBinding(GeneralHeaderView.BackCommandProperty, new Binding("CloseCommand"));
        header.SetValue(GeneralHeaderView.IsThreeDotsVisibleProperty, true);
        header.SetBinding(GeneralHeaderView.ThreeDotsCommandProperty, new Binding("OpenThreeDotsMenuCommand"));
        rootGrid.Children.Add(header);

        var tabGrid = new Grid { RowSpacing = 0 };
        Grid.SetRow(tabGrid, 1);
        tabGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
        tabGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

        miniTabScrollView = new ScrollView
        {
            Orientation = ScrollOrientation.Horizontal,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never
        };
        Grid.SetRow(miniTabScrollView, 0);
        var tabStack = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
        var boardTab = new GenericTabButtonView();
        boardTab.SetBinding(GenericTabButtonView.TitleProperty, Translate("BaseRailedMainScreenBoard", boardTab, GenericTabButtonView.TitleProperty));
        boardTab.SetValue(GenericTabButtonView.IsSelectedProperty, true);
        tabStack.Children.Add(boardTab);
        miniTabScrollView.Content = tabStack;
        tabGrid.Children.Add(miniTabScrollView);

        var tabSeparator = new BoxView { HeightRequest = 1 };
        Grid.SetRow(tabSeparator, 1);
        tabSeparator.Color = (Color)Resources["SmokeGreyColor"];
        tabSeparator.VerticalOptions = LayoutOptions.EndAndExpand;
        tabGrid.Children.Add(tabSeparator);
        rootGrid.Children.Add(tabGrid);

        var mainGrid = new Grid { RowSpacing = 0 };
        Grid.SetRow(mainGrid, 2);
        mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
        mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

        mainScrollView = new ScrollView { Orientation = ScrollOrientation.Vertical };
        var railsGrid = new Grid();
        railsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
        railsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

        collectionView = new StackLayout { Spacing = 0 };
        Grid.SetRow(collectionView, 0);
        collectionView.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Rails"));
        collectionView.VerticalOptions = LayoutOptions.FillAndExpand;
        // The rail template finds collectionView by name.
        NameScope.SetNameScope(this, new NameScope());
        NameScope.GetNameScope(this).RegisterName("collectionView", collectionView);
        var railTemplate = new DataTemplate();
        var railTemplateLoader = new RailItemTemplate();
        railTemplateLoader.parentValues = new object[] { railTemplate, collectionView, railsGrid, mainScrollView, mainGrid, rootGrid, this };
        railTemplateLoader.root = this;
        ((IDataTemplate)railTemplate).LoadTemplate = railTemplateLoader.LoadDataTemplate;
        BindableLayout.SetItemTemplate(collectionView, railTemplate);
        railsGrid.Children.Add(collectionView);

        ghostFooter = new BoxView();
        Grid.SetRow(ghostFooter, 1);
        railsGrid.Children.Add(ghostFooter);
        mainScrollView.Content = railsGrid;
        mainGrid.Children.Add(mainScrollView);

        var footerGrid = new Grid { RowSpacing = 0, ColumnSpacing = 30 };
        Grid.SetRow(footerGrid, 1);
        footerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(80) });
        footerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });
        footerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

        var productGuideImage = new SvgCachedImage();
        Grid.SetRow(productGuideImage, 0);
        Grid.SetColumn(productGuideImage, 1);
        productGuideImage.SetBinding(IsVisibleProperty, new Binding("IsProductGuideButtonVisible"));
        productGuideImage.Source = (ImageSource)LoadImage("ButtonAddProduct", productGuideImage, CachedImage.SourceProperty);
        productGuideImage.SetBinding(TapHelper.CommandProperty, new Binding("GoToProductGuideCommand"));
        productGuideImage.WidthRequest = 50;
        productGuideImage.AutomationId = "GoToProductGuide";
        productGuideImage.HeightRequest = 50;
        footerGrid.Children.Add(productGuideImage);

        var complementsImage = new SvgCachedImage();
        Grid.SetRow(complementsImage, 0);
        Grid.SetColumn(complementsImage, 2);
        complementsImage.AutomationId = "GoToComplementsButton";
        complementsImage.Source = (ImageSource)LoadImage("Complements", complementsImage, CachedImage.SourceProperty);
        complementsImage.SetBinding(TapHelper.CommandProperty, new Binding("GoToComplementsCommand"));
        complementsImage.WidthRequest = 50;
        complementsImage.HeightRequest = 50;
        complementsImage.VerticalOptions = LayoutOptions.Center;
        footerGrid.Children.Add(complementsImage);

        var validateButton = new Button();
        Grid.SetRow(validateButton, 2);
        Grid.SetColumnSpan(validateButton, 4);
        validateButton.Style = (Style)Resources["OrangeButtonStyle"];
        validateButton.SetBinding(Button.TextProperty, Translate("GlobalValidate", validateButton, Button.TextProperty));
        validateButton.SetBinding(Button.CommandProperty, new Binding("CloseCommand"));
        footerGrid.Children.Add(validateButton);
        mainGrid.Children.Add(footerGrid);
        rootGrid.Children.Add(mainGrid);

        var productProperties = new ProductPropertiesView();
        productProperties.SetBinding(ProductPropertiesView.IsPopupVisibleProperty, new Binding("BindingContext.IsProductPropertiesVisible", source: header));
        productProperties.SetBinding(ProductPropertiesView.SelectedProductXPositionProperty, new Binding("BindingContext.SelectedProductXPosition", source: header));
        Grid.SetRow(productProperties, 0);
        Grid.SetRowSpan(productProperties, 3);
        productProperties.SetBinding(BindingContextProperty, new Binding("ProductPropertiesViewModel"));
        rootGrid.Children.Add(productProperties);

        var morePopup = new PopupView();
        morePopup.SetBinding(PopupView.TitleProperty, Translate("GlobalMore", morePopup, PopupView.TitleProperty));
        Grid.SetRowSpan(morePopup, 3);
        morePopup.SetBinding(PopupView.IsPopupVisibleProperty, new Binding("IsThreeDotsMenuOpen"));

        var menuStack = new StackLayout { Spacing = 0 };
        var menuSeparator = new BoxView { HeightRequest = 1 };
        menuSeparator.Color = (Color)Resources["SmokeGreyColor"];
        menuStack.Children.Add(menuSeparator);

        var renumberItem = new MenuItemView();
        renumberItem.SetBinding(MenuItemView.TitleProperty, Translate("CommunicationBoxScreenLabelMarkingRenumbering", renumberItem, MenuItemView.TitleProperty));
        renumberItem.ImageSource = (ImageSource)LoadImage("Refresh", renumberItem, MenuItemView.ImageSourceProperty);
        renumberItem.SetBinding(TapHelper.CommandProperty, new Binding("MarkingRenumberCommand"));
        menuStack.Children.Add(renumberItem);

        var csvExportItem = new MenuItemView();
        csvExportItem.SetBinding(MenuItemView.TitleProperty, Translate("GlobalCsvExport", csvExportItem, MenuItemView.TitleProperty));
        csvExportItem.ImageSource = (ImageSource)LoadImage("ProjectDownload", csvExportItem, MenuItemView.ImageSourceProperty);
        csvExportItem.SetBinding(TapHelper.CommandProperty, new Binding("CSVExportCommand"));
        menuStack.Children.Add(csvExportItem);

        morePopup.SetValue(ContentView.ContentProperty, menuStack);
        rootGrid.Children.Add(morePopup);

        Content = rootGrid;
    }

    /// <summary>
    /// Wraps TranslateExtension so code-built controls get the same translated binding as markup;
    /// the result is cast to BindingBase, so the extension must return a binding, not a string.
    /// </summary>
    private BindingBase Translate(string key, BindableObject target, BindableProperty property)
    {
        return (BindingBase)ProvideValue(new TranslateExtension { Text = key }, target, property);
    }

    /// <summary>
    /// Callers cast the result to ImageSource, so ImageExtension must yield one.
    /// </summary>
    private object LoadImage(string imageName, BindableObject target, BindableProperty property)
    {
        return ProvideValue(new ImageExtension { ImageName = imageName }, target, property);
    }

    /// <summary>
    /// Supplies the target object and property, with this page as parent and its name scope, the
    /// context a markup extension would receive during XAML loading.
    /// </summary>
    private object ProvideValue(IMarkupExtension extension, BindableObject target, BindableProperty property)
    {
        var serviceProvider = new XamlServiceProvider();
        serviceProvider.Add(typeof(IProvideValueTarget), new SimpleValueTargetProvider(new object[] { target, this }, property, NameScope.GetNameScope(this)));
        return extension.ProvideValue(serviceProvider);
    }
}
}
