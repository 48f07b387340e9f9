/*
 * Builds the help tab's whole view tree in code: a header laid over a scroll view, with sections
 * for support links, featured app banners, the external apps list and social groups. Visibility
 * comes from view model flags and count bindings. Item templates in the other parts of this class
 * use stackLayout and stackLayoutSocialGroups as binding sources to reach the page view model's
 * commands. A bottom spacer's height is derived from the measured heights of the scroll view, the
 * content and the header.
 */
using RenroFen.Forms.Converters;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.Forms.ResourceDictionaries;
using RenroFen.ViewModels.Help;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Help
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpTabPage : BasePage<HelpTabViewModel>
    {
        private CustomScrollView scrollView;
        private StackLayout stackLayoutScroll;
        /// <summary>
        /// The spacer sits outside this layout, in stackLayoutScroll, so the height it reports does
        /// not include the spacer itself.
        /// </summary>
        private StackLayout stackLayoutForHeight;
        private Label titleLabel;
        /// <summary>
        /// Besides hosting the ExternalApps rows, this is the binding source for their command and
        /// margin, and the converter parameter for each row's divider.
        /// </summary>
        private StackLayout stackLayout;
        private StackLayout stackLayoutSocialGroups;
        /// <summary>
        /// The header is added to the grid after scrollView, so it draws above the scrolling
        /// content in row 0.
        /// </summary>
        private GenericSmallHeader headerView;
        private ContentView bottomContentView;

        /// <summary>
        /// The scroll view spans both rows, so the header in row 0 sits over the top of the
        /// scrolling content. The bottom spacer's height is computed from the heights of the scroll
        /// view, the content and the header.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            resources.MergedDictionaries.Add(new GlobalResourceDictionary());
            resources.Add("BottomContentHeightConverter", new BottomContentHeightConverter { IsTopContentIncluded = false });
            Resources = resources;

            var grid = new Grid { RowSpacing = 0d };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            scrollView = new CustomScrollView();
            Grid.SetRow(scrollView, 0);
            Grid.SetRowSpan(scrollView, 2);

            stackLayoutScroll = new StackLayout { Spacing = 0d };
            stackLayoutForHeight = new StackLayout { Spacing = 0d };

            stackLayoutForHeight.Children.Add(new ContentView { HeightRequest = 80d });

            titleLabel = new Label
            {
                Margin = new Thickness(16d, 0d),
                TextColor = GetResource<Color>("DarkGreyColor"),
                FontSize = 32d,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            titleLabel.SetBinding(Label.TextProperty, Translate("TabTypeHelp"));
            stackLayoutForHeight.Children.Add(titleLabel);

            var supportLayout = new StackLayout { Spacing = 0d };
            supportLayout.SetBinding(IsVisibleProperty, new Binding("HasHowTosContent"));

            var supportTitleLabel = new Label
            {
                Margin = new Thickness(16d, 24d, 16d, 16d),
                Style = GetResource<Style>("BigBlueLabelStyle")
            };
            supportTitleLabel.SetBinding(Label.TextProperty, Translate("HelpTabSupportTitle"));
            supportLayout.Children.Add(supportTitleLabel);

            supportLayout.Children.Add(CreateLinkView(new Binding("HasProductsContent"), "GoToProductsCommand", "HelpTabScreenProducts", "SupportLink"));
            supportLayout.Children.Add(CreateLinkView(new Binding("HasSoftwareApplicationContent"), "GoToSoftwareApplicationsCommand", "HelpTabScreenSoftwareApplications", "SupportLink"));
            supportLayout.Children.Add(CreateLinkView(new Binding("HasTechnicalDocumentationContent"), "GoToTechnicalDocumentation", "HelpTechnicalDocumentationTitle", "HelpTechnicalDocumentation"));
            supportLayout.Children.Add(CreateLinkView(CountBinding("SupportNodes.Count"), "GoToContactsCommand", "HelpContactUsTitle", "ContactLink"));
            supportLayout.Children.Add(CreateLinkView(new Binding("HasProductReturnLink"), "GoToReturnProductCommand", "HelpProductReturnTitle", "ProductReturn"));
            stackLayoutForHeight.Children.Add(supportLayout);

            var externalProgramLabel = new Label
            {
                Margin = new Thickness(16d, 24d, 0d, 16d),
                Style = GetResource<Style>("BigBlueLabelStyle")
            };
            externalProgramLabel.SetBinding(Label.TextProperty, new Binding("ExternalProgramHeadlineTitle"));
            externalProgramLabel.SetBinding(IsVisibleProperty, new Binding("HasAnyExternalProgramHeadlined"));
            stackLayoutForHeight.Children.Add(externalProgramLabel);

            var headlinedAppsLayout = new StackLayout { Margin = new Thickness(16d, 16d, 16d, 0d) };
            headlinedAppsLayout.SetBinding(IsVisibleProperty, new Binding("HasAnyExternalProgramHeadlined"));
            headlinedAppsLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("HeadlinedExternalApps"));
            BindableLayout.SetItemTemplate(headlinedAppsLayout, CreateAppBannerTemplate());
            stackLayoutForHeight.Children.Add(headlinedAppsLayout);

            var exploreAppsLabel = new Label
            {
                Margin = new Thickness(16d, 24d, 0d, 16d),
                Style = GetResource<Style>("BigBlueLabelStyle")
            };
            exploreAppsLabel.SetBinding(Label.TextProperty, Translate("HelpExploreAppsTitle"));
            exploreAppsLabel.SetBinding(IsVisibleProperty, CountBinding("ExternalApps.Count"));
            stackLayoutForHeight.Children.Add(exploreAppsLabel);

            stackLayout = new StackLayout { Spacing = 0d };
            stackLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("ExternalApps"));
            stackLayout.Orientation = StackOrientation.Vertical;
            BindableLayout.SetItemTemplate(stackLayout, new DataTemplate(LoadMobileAppItemTemplate));
            stackLayoutForHeight.Children.Add(stackLayout);

            var separator = new BoxView
            {
                Color = GetResource<Color>("SmokeGreyColor"),
                HeightRequest = 1d,
                Margin = new Thickness(16d, 0d)
            };
            separator.SetBinding(IsVisibleProperty, CountBinding("ExternalApps.Count"));
            stackLayoutForHeight.Children.Add(separator);

            var socialGroupsLabel = new Label
            {
                Margin = new Thickness(16d, 24d, 0d, 16d),
                Style = GetResource<Style>("BigBlueLabelStyle")
            };
            socialGroupsLabel.SetBinding(Label.TextProperty, Translate("HelpSocialGroupsTitle"));
            socialGroupsLabel.SetBinding(IsVisibleProperty, CountBinding("SocialGroups.Count"));
            stackLayoutForHeight.Children.Add(socialGroupsLabel);

            stackLayoutSocialGroups = new StackLayout { Spacing = 0d };
            stackLayoutSocialGroups.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("SocialGroups"));
            stackLayoutSocialGroups.SetBinding(IsVisibleProperty, CountBinding("SocialGroups.Count"));
            stackLayoutSocialGroups.Orientation = StackOrientation.Vertical;
            BindableLayout.SetItemTemplate(stackLayoutSocialGroups, CreateSocialGroupTemplate());
            stackLayoutForHeight.Children.Add(stackLayoutSocialGroups);

            stackLayoutScroll.Children.Add(stackLayoutForHeight);

            headerView = new GenericSmallHeader();

            bottomContentView = new ContentView();
            var bottomHeightBinding = new MultiBinding
            {
                Converter = GetResource<IMultiValueConverter>("BottomContentHeightConverter")
            };
            bottomHeightBinding.Bindings.Add(new Binding("Height", source: scrollView));
            bottomHeightBinding.Bindings.Add(new Binding("Height", source: stackLayoutForHeight));
            bottomHeightBinding.Bindings.Add(new Binding("Height", source: headerView));
            bottomContentView.SetBinding(HeightRequestProperty, bottomHeightBinding);
            stackLayoutScroll.Children.Add(bottomContentView);

            scrollView.Content = stackLayoutScroll;
            grid.Children.Add(scrollView);

            Grid.SetRow(headerView, 0);
            headerView.SetBinding(GenericSmallHeader.TitleHeightProperty, new Binding("Height", source: titleLabel));
            headerView.SetBinding(GenericSmallHeader.TitleProperty, Translate("TabTypeHelp"));
            headerView.SetValue(GenericSmallHeader.HasSearchProperty, false);
            grid.Children.Add(headerView);

            Content = grid;
        }

        /// <summary>
        /// Each link row is visible only while its visibility binding is true and runs the named
        /// command when tapped.
        /// </summary>
        private GenericTitleValueView CreateLinkView(BindingBase visibilityBinding, string commandPath, string titleKey, string leftImageName)
        {
            var view = new GenericTitleValueView();
            view.SetBinding(IsVisibleProperty, visibilityBinding);
            view.SetBinding(TapHelper.CommandProperty, new Binding(commandPath));
            view.SetBinding(GenericTitleValueView.TitleProperty, Translate(titleKey));
            view.Source = GetImage("ArrowGoRight");
            view.LeftSource = GetImage(leftImageName);
            view.SetValue(GenericTitleValueView.ImageWidthRequestProperty, 8d);
            view.SetValue(GenericTitleValueView.ImageHeightRequestProperty, 19d);
            view.SetValue(GenericTitleValueView.LeftImageWidthRequestProperty, 24d);
            view.SetValue(GenericTitleValueView.LeftImageHeightRequestProperty, 24d);
            return view;
        }

        private Binding CountBinding(string path)
        {
            // The fallback is used when the path cannot be resolved, such as a null collection, so
            // the bound element stays hidden.
            return new Binding(path, converter: GetResource<IValueConverter>("IntToBoolConverter"))
            {
                FallbackValue = "False"
            };
        }

        private T GetResource<T>(string key)
        {
            // Page resources are checked before application resources. A key missing from both
            // throws, and a value of another type fails the cast.
            if (Resources.TryGetValue(key, out var value))
                return (T)value;
            return (T)Application.Current.Resources[key];
        }

        private static BindingBase Translate(string key)
        {
            // Each call builds a new binding, so one key can be bound on several elements, as
            // TabTypeHelp is on both titleLabel and headerView.
            IMarkupExtension<BindingBase> extension = new TranslateExtension { Text = key };
            return extension.ProvideValue(null);
        }

        private static ImageSource GetImage(string imageName)
        {
            IMarkupExtension extension = new ImageExtension { ImageName = imageName };
            return (ImageSource)extension.ProvideValue(null);
        }
    }
}
