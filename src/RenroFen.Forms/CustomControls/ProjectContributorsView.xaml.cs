/*
 * Builds the contributors panel entirely in code: the constructor's InitializeComponent stacks
 * four state panels in one grid cell and gives the contributors CollectionView its rows through
 * LoadDataTemplate. The panels bind to the view's BindingContext for its connectivity, login and
 * contributor flags. The helpers below resolve colours, styles, converters, texts and SVG images
 * the way the XAML markup extensions would.
 */
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.Forms.ResourceDictionaries;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectContributorsView : ContentView
    {
        private Grid rootGrid;
        /// <summary>
        /// The row template reads this field each time it builds a row, so InitializeComponent
        /// assigns it before setting ItemTemplate.
        /// </summary>
        private CollectionView collectionView;

        public ProjectContributorsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds four overlapping panels in one grid cell. Only the offline panel is visible by
        /// default; the triggers show each of the others when all of its binding conditions match.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            resources.MergedDictionaries.Add(new GlobalResourceDictionary());
            Resources = resources;

            rootGrid = new Grid { StyleId = "rootGrid" };

            // Shown while the device is offline
            var noInternetGrid = new Grid
            {
                RowSpacing = 18,
                Margin = new Thickness(32, 16, 32, 0),
                VerticalOptions = LayoutOptions.Center,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            noInternetGrid.SetBinding(IsVisibleProperty, new Binding("IsConnectedToInternet", converter: (IValueConverter)FindResource("InverseBoolConverter")));

            var planeImage = new SvgCachedImage
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Source = ImageSourceFor("Plane"),
                WidthRequest = 110,
                HeightRequest = 80
            };
            Grid.SetRow(planeImage, 0);
            noInternetGrid.Children.Add(planeImage);

            var noInternetTitleLabel = new Label
            {
                Margin = new Thickness(0, 32, 0, 0),
                TextColor = (Color)FindResource("DarkBlueColor"),
                FontAttributes = FontAttributes.Bold,
                FontSize = 24,
                HorizontalTextAlignment = TextAlignment.Start
            };
            Grid.SetRow(noInternetTitleLabel, 1);
            noInternetTitleLabel.SetBinding(Label.TextProperty, Translate("MultiUserProjectToolsNoInternetTitle"));
            noInternetGrid.Children.Add(noInternetTitleLabel);

            var noInternetMessageLabel = new Label
            {
                FontSize = 16,
                Margin = new Thickness(0, 0, 0, 32),
                TextColor = (Color)FindResource("DarkGreyColor"),
                HorizontalTextAlignment = TextAlignment.Start
            };
            Grid.SetRow(noInternetMessageLabel, 2);
            noInternetMessageLabel.SetBinding(Label.TextProperty, Translate("MultiUserProjectToolsNoInternetMessage"));
            noInternetGrid.Children.Add(noInternetMessageLabel);

            var retryButton = new Button();
            Grid.SetRow(retryButton, 3);
            retryButton.SetBinding(Button.CommandProperty, new Binding("TryAgainCommand"));
            retryButton.Style = (Style)FindResource("OrangeButtonStyle");
            retryButton.SetBinding(Button.TextProperty, Translate("GlobalRetry"));
            noInternetGrid.Children.Add(retryButton);

            rootGrid.Children.Add(noInternetGrid);

            // Shown while online and not logged in
            var loginGrid = new Grid
            {
                RowSpacing = 18,
                Margin = new Thickness(16, 16, 16, 0),
                VerticalOptions = LayoutOptions.Center,
                IsVisible = false,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            var loginTrigger = new MultiTrigger(typeof(Grid));
            loginTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsConnectedToInternet"), Value = true });
            loginTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsUserLoggedIn"), Value = false });
            loginTrigger.Setters.Add(new Setter { Property = IsVisibleProperty, Value = true });
            loginGrid.Triggers.Add(loginTrigger);

            var loginImage = new SvgCachedImage
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Source = ImageSourceFor("Contributors"),
                WidthRequest = 180,
                HeightRequest = 180
            };
            Grid.SetRow(loginImage, 0);
            loginGrid.Children.Add(loginImage);

            var loginTitleLabel = new Label
            {
                FontSize = 16,
                Margin = new Thickness(0, 10, 0, 0),
                TextColor = (Color)FindResource("DarkGreyColor"),
                HorizontalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(loginTitleLabel, 1);
            loginTitleLabel.SetBinding(Label.TextProperty, Translate("MultiUserProjectToolsTitle"));
            loginGrid.Children.Add(loginTitleLabel);

            var loginMessageLabel = new Label
            {
                FontSize = 16,
                Margin = new Thickness(0, 0, 0, 6),
                TextColor = (Color)FindResource("DarkGreyColor"),
                HorizontalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(loginMessageLabel, 2);
            loginMessageLabel.SetBinding(Label.TextProperty, Translate("MultiUserProjectToolsLogin"));
            loginGrid.Children.Add(loginMessageLabel);

            var loginButton = new Button();
            Grid.SetRow(loginButton, 3);
            loginButton.SetBinding(Button.CommandProperty, new Binding("LoginCommand"));
            loginButton.Style = (Style)FindResource("OrangeButtonStyle");
            loginButton.SetBinding(Button.TextProperty, Translate("MyAccountScreenLogin"));
            loginGrid.Children.Add(loginButton);

            rootGrid.Children.Add(loginGrid);

            // Shown while logged in without contributors
            var emptyGrid = new Grid
            {
                RowSpacing = 18,
                Margin = new Thickness(16, 32, 16, 16),
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            var emptyTrigger = new MultiTrigger(typeof(Grid));
            emptyTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsUserLoggedIn"), Value = true });
            emptyTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("HasContributors"), Value = false });
            emptyTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsConnectedToInternet"), Value = true });
            emptyTrigger.Setters.Add(new Setter { Property = IsVisibleProperty, Value = true });
            emptyGrid.Triggers.Add(emptyTrigger);

            var emptyTitleLabel = new Label
            {
                FontSize = 16,
                TextColor = (Color)FindResource("DarkGreyColor"),
                HorizontalTextAlignment = TextAlignment.Start
            };
            Grid.SetRow(emptyTitleLabel, 0);
            emptyTitleLabel.SetBinding(Label.TextProperty, Translate("MultiUserProjectToolsTitle"));
            emptyGrid.Children.Add(emptyTitleLabel);

            var emptyMessageLabel = new Label
            {
                FontSize = 16,
                Margin = new Thickness(0, 0, 0, 6),
                TextColor = (Color)FindResource("DarkGreyColor"),
                HorizontalTextAlignment = TextAlignment.Start
            };
            Grid.SetRow(emptyMessageLabel, 1);
            emptyMessageLabel.SetBinding(Label.TextProperty, Translate("MultiUserProjectToolsAddContributor"));
            emptyGrid.Children.Add(emptyMessageLabel);

            var emptyImage = new SvgCachedImage
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Source = ImageSourceFor("Contributors"),
                WidthRequest = 180,
                HeightRequest = 180
            };
            Grid.SetRow(emptyImage, 2);
            emptyGrid.Children.Add(emptyImage);

            var addContributorGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.End,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            Grid.SetRow(addContributorGrid, 3);

            var addContributorLabel = new Label
            {
                TextColor = (Color)FindResource("DarkBlueColor"),
                Margin = new Thickness(0, 0, 20, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                FontSize = 18
            };
            Grid.SetRow(addContributorLabel, 2);
            Grid.SetColumn(addContributorLabel, 1);
            addContributorLabel.SetBinding(Label.TextProperty, Translate("MultiUserAddContributor"));
            addContributorGrid.Children.Add(addContributorLabel);

            var addContributorImage = new SvgCachedImage
            {
                Source = ImageSourceFor("BigAddOrange"),
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = 56,
                HeightRequest = 56
            };
            Grid.SetRow(addContributorImage, 2);
            Grid.SetColumn(addContributorImage, 2);
            addContributorImage.SetBinding(TapHelper.CommandProperty, new Binding("AddContributorCommand"));
            addContributorGrid.Children.Add(addContributorImage);

            emptyGrid.Children.Add(addContributorGrid);

            rootGrid.Children.Add(emptyGrid);

            // Shown while logged in with contributors
            var contributorsGrid = new Grid
            {
                RowSpacing = 18,
                IsVisible = false
            };
            var contributorsTrigger = new MultiTrigger(typeof(Grid));
            contributorsTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsUserLoggedIn"), Value = true });
            contributorsTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("HasContributors"), Value = true });
            contributorsTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsConnectedToInternet"), Value = true });
            contributorsTrigger.Setters.Add(new Setter { Property = IsVisibleProperty, Value = true });
            contributorsGrid.Triggers.Add(contributorsTrigger);

            collectionView = new CollectionView { StyleId = "collectionView" };
            collectionView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Contributors"));
            collectionView.ItemTemplate = LoadDataTemplate;
            contributorsGrid.Children.Add(collectionView);

            var addImage = new SvgCachedImage
            {
                Source = ImageSourceFor("BigAddOrange"),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 16, 16),
                WidthRequest = 60,
                HeightRequest = 60
            };
            addImage.SetBinding(TapHelper.CommandProperty, new Binding("AddContributorCommand"));
            contributorsGrid.Children.Add(addImage);

            rootGrid.Children.Add(contributorsGrid);

            Content = rootGrid;
        }

        /// <summary>
        /// Looks in this view's resources first, then the application's, and returns null when
        /// neither has the key. Unboxing a missing color throws.
        /// </summary>
        private object FindResource(string key)
        {
            object value;
            if (Resources.TryGetValue(key, out value))
                return value;

            // Without a current application the lookup ends with null.
            var applicationResources = Application.Current?.Resources;
            if (applicationResources != null && applicationResources.TryGetValue(key, out value))
                return value;

            return null;
        }

        /// <summary>
        /// ProvideValue gets a null service provider.
        /// </summary>
        private static BindingBase Translate(string key)
        {
            return new TranslateExtension { Text = key }.ProvideValue(null);
        }

        private static ImageSource ImageSourceFor(string imageName)
        {
            return (ImageSource)((IMarkupExtension)new ImageExtension { ImageName = imageName }).ProvideValue(null);
        }
    }
}
