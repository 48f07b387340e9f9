/*
 * Builds a tree-style list of electrical nodes and the view used for each row. LoadTreeView
 * fetches the nodes asynchronously and wraps each one at depth 0. It then resets the template
 * selector's depth and gives the list to both the presenter binding context, when there is one,
 * and the TreeDetails collection. CreateTreeNodeItemView builds a row in code from a selection
 * bar, a depth or lock icon, a product symbol and name and location labels, all bound to the
 * item's properties. Icons are picked per depth through data triggers, and resources are looked up
 * locally first, then in the application.
 */
using DataLayer.Electrical;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.DataTemplateSelectors;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.Forms.Services.HermesServices.HermesEventService;
using RenroFen.Portable.Helpers;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Hermes = AccountSvc.ScAppSvcHermes;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ElectricalTreeView : ContentView
    {
        public ElectricalTreeView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Control returns to the caller at the first await, so the presenter and TreeDetails are
        /// only updated once retrieval has finished.
        /// </summary>
        public async void LoadTreeView(NormalTreeNode CurrentNode, Hermes.File.Purpose purpose)
        {
            // Every retrieved item is wrapped with depth 0, which marks them all as root-level
            // entries for the template selector and the depth icon triggers.
            var nodes = (await HermesEventService.RetrieveAsyncEventsAsync(
                currentNode: CurrentNode, assynPurpose: purpose))
                        .Select(x => new TreeNodePresentation(x, 0))
                        .ToList();

            var template = (DataTemplate)Resources["ElectricalTreeLevelTemplateSelector"];
            (template as TreeNodeDataTemplateSelector).DepthNo = 0;

            if (BindingContext is ElectricalTransactItemPresenter)
            {
                (BindingContext as ElectricalTransactItemPresenter).TreeNodeList = new ObservableCollection<TreeNodePresentation>(nodes);
            }
            TreeDetails.ItemsSource = nodes;
            TreeDetails.ItemTemplate = template;
        }

        /// <summary>
        /// Each read of this property creates a new DataTemplate, whose factory is called once per
        /// realised item.
        /// </summary>
        private DataTemplate TreeNodeItemTemplate => new DataTemplate(CreateTreeNodeItemView);

        private View CreateTreeNodeItemView()
        {
            // The 16-unit outer columns inset everything placed in the star column by 16 on each
            // side.
            var rootGrid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(16) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(16) }
                },
                ColumnSpacing = 0
            };

            var selectionBar = new BoxView
            {
                BackgroundColor = (Color)FindResource("SmokeGreyColor")
            };
            Grid.SetColumn(selectionBar, 1);
            selectionBar.SetBinding(VisualElement.IsVisibleProperty, "IsSelected");
            // The bar is added before nodeGrid and shares its column, so it is drawn behind the
            // row content as a highlight while IsSelected is true.
            rootGrid.Children.Add(selectionBar);

            var nodeGrid = new Grid
            {
                Padding = new Thickness(5, 10, 16, 10),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            Grid.SetColumn(nodeGrid, 1);
            // The tap command is taken from the binding context of the nearest CollectionView
            // ancestor, so the owning view model handles selection, and the tapped item itself is
            // passed as the parameter.
            nodeGrid.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.SelectTreeNodeItemCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))));
            nodeGrid.SetBinding(TapHelper.CommandParameterProperty, ".");

            var depthImage = new SvgCachedImage
            {
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = 50,
                HeightRequest = 50
            };
            Grid.SetRow(depthImage, 0);
            Grid.SetRowSpan(depthImage, 2);
            Grid.SetColumn(depthImage, 0);
            // Whether the icon is visible comes from Depth through IntToBoolConverter, while the
            // source is set separately by the triggers below.
            depthImage.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("Depth", converter: (IValueConverter)FindResource("IntToBoolConverter")));
            // A Depth of -1 clears the source. Depths 1 to 4 each get their own level image, and
            // other depths leave the source unchanged.
            depthImage.Triggers.Add(CreateDepthTrigger("-1", null));
            depthImage.Triggers.Add(CreateDepthTrigger("1", "TreeLevel1"));
            depthImage.Triggers.Add(CreateDepthTrigger("2", "TreeLevel2"));
            depthImage.Triggers.Add(CreateDepthTrigger("3", "TreeLevel3"));
            depthImage.Triggers.Add(CreateDepthTrigger("4", "TreeLevel4"));
            nodeGrid.Children.Add(depthImage);

            var lockImage = new SvgCachedImage
            {
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End,
                Source = (ImageSource)LoadImage("TreeLevelLock"),
                WidthRequest = 50,
                HeightRequest = 50
            };
            Grid.SetRow(lockImage, 0);
            Grid.SetRowSpan(lockImage, 2);
            Grid.SetColumn(lockImage, 0);
            // The lock icon sits in the same cell as the depth icon, and its visibility is driven
            // only by IsLocked.
            lockImage.SetBinding(VisualElement.IsVisibleProperty, "IsLocked");
            nodeGrid.Children.Add(lockImage);

            var symbolImage = new SvgCachedImage
            {
                BackgroundColor = Color.Transparent,
                CacheType = CacheType.None,
                WidthRequest = 30,
                HeightRequest = 50
            };
            Grid.SetRow(symbolImage, 0);
            Grid.SetRowSpan(symbolImage, 2);
            Grid.SetColumn(symbolImage, 1);
            symbolImage.SetBinding(CachedImage.SourceProperty,
                new Binding("RailProductGroup", converter: (IValueConverter)FindResource("ElectricSymbolConverter")));
            nodeGrid.Children.Add(symbolImage);

            var nameLabel = new Label
            {
                AutomationId = "DistributionTreeElement",
                Style = (Style)FindResource("TreeLabelStyle"),
                MaxLines = 2,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            Grid.SetRow(nameLabel, 0);
            Grid.SetColumn(nameLabel, 2);
            nameLabel.SetBinding(Label.TextProperty, "Label");
            nodeGrid.Children.Add(nameLabel);

            var locationLabel = new Label
            {
                Style = (Style)FindResource("TreeLocationStyle")
            };
            Grid.SetRow(locationLabel, 1);
            Grid.SetColumn(locationLabel, 2);
            // The location row's visibility comes from whether Location is null, with "true"
            // passed as the converter parameter.
            locationLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("Location", converter: (IValueConverter)FindResource("ObjectNullityToBoolConverter"), converterParameter: "true"));
            locationLabel.SetBinding(Label.TextProperty, "Location");
            nodeGrid.Children.Add(locationLabel);

            rootGrid.Children.Add(nodeGrid);
            return rootGrid;
        }

        private static DataTrigger CreateDepthTrigger(string depth, string imageName)
        {
            // The trigger compares the bound Depth against the given string value.
            var trigger = new DataTrigger(typeof(SvgCachedImage))
            {
                Binding = new Binding("Depth"),
                Value = depth
            };
            trigger.Setters.Add(new Setter
            {
                Property = CachedImage.SourceProperty,
                Value = imageName == null ? null : LoadImage(imageName)
            });
            return trigger;
        }

        private static object LoadImage(string imageName)
        {
            // ImageExtension is run directly with no service provider, so images are resolved
            // outside XAML, including from static trigger setup.
            return ((IMarkupExtension)new ImageExtension { ImageName = imageName }).ProvideValue(null);
        }

        private object FindResource(string key)
        {
            // The control's own Resources are tried first, so a local key shadows an
            // application-wide key of the same name.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }
    }
}
