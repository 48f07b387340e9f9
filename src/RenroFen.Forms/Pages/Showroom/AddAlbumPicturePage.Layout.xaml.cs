/*
 * Builds the page's view tree in code: a white two-row grid with a header bound to close, back and
 * title. Row 1 stacks three panels, each shown by its own view-model flag: picture sources, a
 * searchable projects list, and a project-picture grid with an add button. Named elements are
 * registered in the page's name scope and kept in fields.
 */
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.Effects;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.Forms.ResourceDictionaries;
using RenroFen.ViewModels.Showroom;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace RenroFen.Forms.Pages.Showroom {
    public partial class AddAlbumPicturePage : BasePage<AddAlbumPictureViewModel> {

        Grid rootGrid;

        GenericSearchBarView SearchBarView;

        CollectionView projectsCollectionView;

        ScrolledCollectionView collectionView;

        private void InitializeComponent() {
            var resources = new ResourceDictionary();
            Resources = resources;
            resources.MergedDictionaries.Add(new GlobalResourceDictionary());

            var root = new Grid { RowSpacing = 0d, BackgroundColor = Color.White };
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var searchBar = new GenericSearchBarView();
            var projectsList = new CollectionView();
            var picturesList = new ScrolledCollectionView();

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            RegisterElementName(nameScope, "rootGrid", root);
            RegisterElementName(nameScope, "SearchBarView", searchBar);
            RegisterElementName(nameScope, "projectsCollectionView", projectsList);
            RegisterElementName(nameScope, "collectionView", picturesList);
            rootGrid = root;
            SearchBarView = searchBar;
            projectsCollectionView = projectsList;
            collectionView = picturesList;

            // Header
            var header = new GeneralHeaderView();
            header.SetValue(Grid.RowProperty, 0);
            header.SetValue(GeneralHeaderView.IsCloseVisibleProperty, true);
            header.SetBinding(GeneralHeaderView.CloseCommandProperty, new Binding("CloseCommand"));
            header.SetBinding(GeneralHeaderView.IsBackVisibleProperty, new Binding("IsBackVisible"));
            header.SetBinding(GeneralHeaderView.BackCommandProperty, new Binding("BackCommand"));
            header.SetBinding(GeneralHeaderView.TitleProperty, new Binding("Title"));
            root.Children.Add(header);

            // Picture sources
            var mediaGrid = new Grid { RowSpacing = 0d, BackgroundColor = Color.White };
            mediaGrid.SetValue(Grid.RowProperty, 1);
            mediaGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAddAlbumPictureViewVisible"));
            for (int i = 0; i < 5; i++) {
                mediaGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            mediaGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var takePhotoCameraView = new GenericImageTitleView();
            takePhotoCameraView.SetValue(Grid.RowProperty, 0);
            takePhotoCameraView.ImageSource = LoadImage("TakePhotoCamera");
            takePhotoCameraView.SetBinding(GenericImageTitleView.TitleProperty, Translate("AlbumPictureTakePhoto"));
            takePhotoCameraView.IsVisible = true;
            takePhotoCameraView.SetBinding(TapHelper.CommandProperty, new Binding("TakePictureCameraCommand"));
            takePhotoCameraView.SetValue(GenericImageTitleView.IsArrowVisibleProperty, false);
            mediaGrid.Children.Add(takePhotoCameraView);

            var loadFromGalleryView = new GenericImageTitleView();
            loadFromGalleryView.SetValue(Grid.RowProperty, 1);
            loadFromGalleryView.ImageSource = LoadImage("TakePhotoGallery");
            loadFromGalleryView.SetBinding(GenericImageTitleView.TitleProperty, Translate("AlbumPictureLoadFromPhone"));
            loadFromGalleryView.IsVisible = true;
            loadFromGalleryView.SetBinding(TapHelper.CommandProperty, new Binding("TakePictureGalleryCommand"));
            loadFromGalleryView.SetValue(GenericImageTitleView.IsArrowVisibleProperty, false);
            mediaGrid.Children.Add(loadFromGalleryView);

            var loadFromProjectView = new GenericImageTitleView();
            loadFromProjectView.SetValue(Grid.RowProperty, 2);
            loadFromProjectView.ImageSource = LoadImage("TakePhoto");
            loadFromProjectView.SetBinding(GenericImageTitleView.TitleProperty, Translate("AlbumPictureLoadFromProject"));
            loadFromProjectView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoadFromProjectVisible"));
            loadFromProjectView.SetBinding(TapHelper.CommandProperty, new Binding("TakePictureFromProjectCommand"));
            loadFromProjectView.SetValue(GenericImageTitleView.IsArrowVisibleProperty, false);
            mediaGrid.Children.Add(loadFromProjectView);

            var beforeAndAfterView = new GenericImageTitleView();
            beforeAndAfterView.SetValue(Grid.RowProperty, 3);
            beforeAndAfterView.ImageSource = LoadImage("ThemeBeforeAfter");
            beforeAndAfterView.SetBinding(GenericImageTitleView.TitleProperty, Translate("AlbumPictureBeforeAndAfter"));
            beforeAndAfterView.IsVisible = false;
            beforeAndAfterView.SetBinding(TapHelper.CommandProperty, new Binding("MakeBeforeAndAfterPictureCommand"));
            mediaGrid.Children.Add(beforeAndAfterView);

            var addLaterStack = new StackLayout();
            addLaterStack.SetValue(Grid.RowProperty, 5);
            addLaterStack.Margin = new Thickness(0d, 20d, 0d, 0d);
            addLaterStack.SetBinding(TapHelper.CommandProperty, new Binding("AddPictureLaterCommand"));
            addLaterStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFromCreatingAlbum"));
            addLaterStack.Spacing = 0d;

            var addPictureLaterLabel = new Label();
            addPictureLaterLabel.SetBinding(Label.TextProperty, Translate("AlbumPictureAddPictureLater"));
            addPictureLaterLabel.TextColor = (Color)Resources["DarkOrangeColor"];
            addPictureLaterLabel.Margin = new Thickness(16d, 0d, 10d, 20d);
            addPictureLaterLabel.VerticalTextAlignment = TextAlignment.Center;
            addPictureLaterLabel.FontSize = 16d;
            addLaterStack.Children.Add(addPictureLaterLabel);

            var separator = new BoxView();
            separator.SetValue(Grid.RowProperty, 1);
            separator.HeightRequest = 1d;
            separator.Margin = new Thickness(16d, 0d);
            separator.Color = (Color)Resources["SmokeGreyColor"];
            addLaterStack.Children.Add(separator);

            mediaGrid.Children.Add(addLaterStack);
            root.Children.Add(mediaGrid);

            // Projects list
            var projectsGrid = new Grid { RowSpacing = 0d, BackgroundColor = Color.White };
            projectsGrid.SetValue(Grid.RowProperty, 1);
            projectsGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsProjectsListViewVisible"));

            var searchGrid = new Grid {
                RowSpacing = 0d,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0d
            };
            searchGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            searchGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            searchGrid.Effects.Add(new KeyboardVisibilityEffect { IsEnabledOnAndroid = false });

            searchBar.SetValue(Grid.RowProperty, 0);
            searchBar.HeightRequest = 48d;
            searchBar.SetBinding(GenericSearchBarView.SearchTextProperty, new Binding("SearchText"));
            searchBar.SetBinding(GenericSearchBarView.SearchPlaceholderProperty, Translate("ProjectsScreenSearchProjectTitle"));
            searchGrid.Children.Add(searchBar);

            projectsList.SetValue(Grid.RowProperty, 1);
            projectsList.SetBinding(ItemsView.ItemsSourceProperty, new Binding("ProjectsWithPictures"));
            searchGrid.Children.Add(projectsList);

            var noResultsStack = new StackLayout();
            noResultsStack.Spacing = 0d;
            noResultsStack.Margin = new Thickness(16d, 88d, 16d, 16d);
            noResultsStack.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("HasSearchResults", converter: (IValueConverter)Resources["InverseBoolConverter"]));

            var noResultsTitle = new Label();
            noResultsTitle.Style = (Style)Resources["BigBlueLabelStyle"];
            noResultsTitle.SetBinding(Label.TextProperty, Translate("ProjectScreenSearchNoResultsTitle"));
            noResultsStack.Children.Add(noResultsTitle);

            var noResultsMessage = new Label();
            noResultsMessage.Margin = new Thickness(0d, 30d, 0d, 0d);
            noResultsMessage.VerticalOptions = LayoutOptions.CenterAndExpand;
            noResultsMessage.TextColor = (Color)Resources["DarkGreyColor"];
            noResultsMessage.FontSize = 16d;
            noResultsMessage.SetBinding(Label.TextProperty, Translate("ProjectScreenSearchNoResultsMessage"));
            noResultsStack.Children.Add(noResultsMessage);

            searchGrid.Children.Add(noResultsStack);
            projectsGrid.Children.Add(searchGrid);
            root.Children.Add(projectsGrid);

            // Project pictures
            var picturesGrid = new Grid { RowSpacing = 0d, BackgroundColor = Color.White };
            picturesGrid.SetValue(Grid.RowProperty, 1);
            picturesGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPictureListViewVisible"));
            picturesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            picturesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            picturesList.HorizontalOptions = LayoutOptions.StartAndExpand;
            picturesList.VerticalOptions = LayoutOptions.FillAndExpand;
            picturesList.SetValue(Grid.RowProperty, 0);
            picturesList.SetBinding(ItemsView.ItemsSourceProperty, new Binding("ProjectPictures"));
            var picturesLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical);
            picturesLayout.SetBinding(GridItemsLayout.SpanProperty,
                new Binding("Width", converter: (IValueConverter)Resources["WidthToSpanConverter"], source: root));
            picturesList.ItemsLayout = picturesLayout;
            picturesList.ItemTemplate = CreatePictureItemTemplate();
            picturesGrid.Children.Add(picturesList);

            var addButton = new Button();
            addButton.SetValue(Grid.RowProperty, 1);
            addButton.Style = (Style)Resources["OrangeButtonStyle"];
            addButton.SetBinding(Button.TextProperty, new Binding("AddPictureText"));
            addButton.BackgroundColor = (Color)Resources["MediumGreyColor"];
            addButton.SetBinding(Button.CommandProperty, new Binding("AddProjectPicturesToAlbum"));
            var disabledTrigger = new DataTrigger(typeof(Button)) {
                Binding = new Binding("IsAddToAlbumEnabled"),
                Value = "False"
            };
            disabledTrigger.Setters.Add(new Setter { Property = VisualElement.IsEnabledProperty, Value = false });
            disabledTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Resources["MediumGreyColor"] });
            addButton.Triggers.Add(disabledTrigger);
            picturesGrid.Children.Add(addButton);

            root.Children.Add(picturesGrid);
            Content = root;
        }

        private static void RegisterElementName(INameScope nameScope, string name, Element element) {
            nameScope.RegisterName(name, element);
            if (element.StyleId == null) {
                element.StyleId = name;
            }
        }

        private static string LoadImage(string imageName) {
            var extension = new ImageExtension { ImageName = imageName };
            // The cast throws if the extension yields anything other than a FileImageSource.
            return ((FileImageSource)((Xamarin.Forms.Xaml.IMarkupExtension)extension).ProvideValue(null)).File;
        }

        private static BindingBase Translate(string text) {
            var extension = new TranslateExtension { Text = text };
            return ((Xamarin.Forms.Xaml.IMarkupExtension<BindingBase>)extension).ProvideValue(null);
        }
    }
}
