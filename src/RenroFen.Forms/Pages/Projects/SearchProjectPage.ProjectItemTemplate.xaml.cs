/*
 * Builds in code the view for one project row of the page's collectionView: a GenericSwipeView
 * whose content is a grid showing the project name, a status line, a contributors line and icons
 * on the right. Each row-level property binds to the row's own binding context. Each command binds
 * through collectionView's BindingContext, so one page view model handles the actions for every
 * row, and the tap icons pass the row item itself as the parameter. Small helpers look up colors,
 * images and translated text outside XAML by calling the markup extensions directly.
 */
using System.Collections.ObjectModel;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.ViewModels.Projects;
using SwipeItemView = RenroFen.Forms.CustomControls.SwipeItemView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
    public partial class SearchProjectPage : BasePage<SearchProjectViewModel>
    {
        /// <summary>
        /// Each call builds a new and independent view tree, and nothing is cached. A view can have
        /// only one parent, so each row needs its own result.
        /// </summary>
        private View LoadProjectItemTemplate()
        {
            var genericSwipeView = new GenericSwipeView();
            genericSwipeView.StyleId = "genericSwipeView";
            // Row 1 only takes effect when the consumer places the returned view inside a Grid.
            genericSwipeView.SetValue(Grid.RowProperty, 1);
            // Using collectionView as the source makes "BindingContext.…" resolve against the page
            // view model, not the row item, which is the default source for the other bindings.
            genericSwipeView.SetBinding(GenericSwipeView.CommandProperty, new Binding("BindingContext.GoToProjectToolsCommand", source: collectionView));
            // TwoWay lets the view model set the initially swiped row and the swipe view write it
            // back. CurrentSwipedItem below is OneWayToSource, so only the swipe view writes it.
            genericSwipeView.SetBinding(GenericSwipeView.InitialSwipedItemProperty, new Binding("BindingContext.InitialSwipedItem", BindingMode.TwoWay, source: collectionView));
            genericSwipeView.SetBinding(GenericSwipeView.CurrentSwipedItemProperty, new Binding("BindingContext.CurrentSwipedItem", BindingMode.OneWayToSource, source: collectionView));
            genericSwipeView.SetBinding(GenericSwipeView.ResetSwipedItemProperty, new Binding("BindingContext.ResetSwipedItem", source: collectionView));

            // The swipe items are added to the collection the property already holds rather than
            // assigned as a new one. This relies on a non-null default value, and the cast throws
            // InvalidCastException if the stored value is another type.
            var swipeViews = (Collection<SwipeItemView>)genericSwipeView.GetValue(GenericSwipeView.SwipeViewsProperty);
            // There are five swipe items, added in this order. Each item's visibility comes from a
            // flag on the row item, and each command comes from the page view model.
            swipeViews.Add(CreateSwipeItem("ProjectInfo", "IsProjectInfoButtonVisible", "BindingContext.ShowProjectInfoCommand"));
            swipeViews.Add(CreateSwipeItem("ProjectContributors", "IsProjectContributorsButtonVisible", "BindingContext.ShowProjectContributorsCommand"));
            swipeViews.Add(CreateSwipeItem("ProjectRefresh", "IsProjectSyncButtonVisible", "BindingContext.SynchroniseProjectItemCommand"));
            swipeViews.Add(CreateSwipeItem("ProjectDuplicate", "IsProjectDuplicateButtonVisible", "BindingContext.DuplicateProjectCommand"));
            swipeViews.Add(CreateSwipeItem("ProjectDelete", "IsProjectDeleteButtonVisible", "BindingContext.DeleteProjectCommand"));

            // Columns are the text column (star), then 26 for the conflict or sync icon, a 25
            // spacer, and 38 for the arrow or download icon. Rows are star, three auto text rows,
            // star, and a 1-unit separator row. The two star rows split the leftover height
            // equally, which centers the text. For example, if the auto rows total 50, each star
            // row gets (80 - 50 - 1) / 2 = 14.5.
            var itemGrid = new Grid
            {
                HeightRequest = 80,
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(26) });
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(38) });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

            // The empty BoxView fills the top star row.
            var topSpacer = new BoxView { Margin = new Thickness(16, 0, 0, 0) };
            Grid.SetRow(topSpacer, 0);
            Grid.SetColumn(topSpacer, 0);
            itemGrid.Children.Add(topSpacer);

            var projectNameLabel = new Label
            {
                Margin = new Thickness(16, 0, 0, 0),
                FontSize = 16,
                AutomationId = "projectNameLabel"
            };
            Grid.SetRow(projectNameLabel, 1);
            Grid.SetColumn(projectNameLabel, 0);
            projectNameLabel.SetBinding(Label.FormattedTextProperty, new Binding("FormattedName"));
            // The two triggers pick the name color from IsDownloadNeeded: MediumGreyColor when a
            // download is needed, DarkGreyColor when it is not.
            var downloadNeededTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsDownloadNeeded"),
                Value = "True"
            };
            downloadNeededTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = GetResource("MediumGreyColor") });
            projectNameLabel.Triggers.Add(downloadNeededTrigger);
            var downloadNotNeededTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsDownloadNeeded"),
                Value = "False"
            };
            downloadNotNeededTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = GetResource("DarkGreyColor") });
            projectNameLabel.Triggers.Add(downloadNotNeededTrigger);
            itemGrid.Children.Add(projectNameLabel);

            // Status line columns are the auto-sized modification date, a 2-wide separator, the
            // auto-sized status text, and a star column that takes the remaining width.
            var statusGrid = new Grid
            {
                Margin = new Thickness(16, 0, 0, 0),
                ColumnSpacing = 6
            };
            Grid.SetRow(statusGrid, 2);
            Grid.SetColumn(statusGrid, 0);
            statusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            statusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2) });
            statusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            statusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var modificationDateLabel = new Label
            {
                TextColor = (Color)GetResource("MediumGreyColor"),
                FontSize = 12
            };
            Grid.SetRow(modificationDateLabel, 0);
            Grid.SetColumn(modificationDateLabel, 0);
            modificationDateLabel.SetBinding(Label.TextProperty, new Binding("ModificationDateString"));
            statusGrid.Children.Add(modificationDateLabel);

            var statusSeparator = new BoxView
            {
                Color = (Color)GetResource("SmokeGreyColor"),
                HeightRequest = 10
            };
            Grid.SetRow(statusSeparator, 0);
            Grid.SetColumn(statusSeparator, 1);
            // The separator is shown only when there is a status text to separate from the date.
            statusSeparator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSyncNeededOrInConflict"));
            statusGrid.Children.Add(statusSeparator);

            // syncNeededLabel and conflictLabel share column 2, so their own visibility flags
            // decide which text shows there.
            var syncNeededLabel = new Label();
            Grid.SetRow(syncNeededLabel, 0);
            Grid.SetColumn(syncNeededLabel, 2);
            // GetTranslation returns a binding, not a string, so the text is applied with
            // SetBinding.
            syncNeededLabel.SetBinding(Label.TextProperty, GetTranslation("ProjectNeedToSync"));
            syncNeededLabel.TextColor = (Color)GetResource("DarkOrangeColor");
            syncNeededLabel.FontSize = 12;
            syncNeededLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSyncNeeded"));
            statusGrid.Children.Add(syncNeededLabel);

            var conflictLabel = new Label();
            Grid.SetRow(conflictLabel, 0);
            Grid.SetColumn(conflictLabel, 2);
            conflictLabel.SetBinding(Label.TextProperty, GetTranslation("ProjectError"));
            conflictLabel.TextColor = (Color)GetResource("DarkOrangeColor");
            conflictLabel.FontSize = 12;
            conflictLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsInConflict"));
            statusGrid.Children.Add(conflictLabel);

            itemGrid.Children.Add(statusGrid);

            // The whole contributors line is hidden unless IsContributorsOrOwnerVisible is true.
            // Column 0 is a fixed 15-wide icon slot.
            var contributorsGrid = new Grid
            {
                Margin = new Thickness(16, 0, 0, 0),
                ColumnSpacing = 5
            };
            contributorsGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsContributorsOrOwnerVisible"));
            Grid.SetRow(contributorsGrid, 3);
            Grid.SetColumn(contributorsGrid, 0);
            contributorsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15) });
            contributorsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // The icon has no initial Source. Only the triggers below set it, so it stays empty
            // when neither trigger matches.
            var contributorsIcon = new SvgCachedImage();
            Grid.SetColumn(contributorsIcon, 0);
            var contributorsIconTrigger = new DataTrigger(typeof(SvgCachedImage))
            {
                Binding = new Binding("IsContributorsIconVisible"),
                Value = "True"
            };
            contributorsIconTrigger.Setters.Add(new Setter { Property = CachedImage.SourceProperty, Value = GetImage("ProjectContributorsGray") });
            contributorsIcon.Triggers.Add(contributorsIconTrigger);
            var ownerIconTrigger = new DataTrigger(typeof(SvgCachedImage))
            {
                Binding = new Binding("IsOwnerIconVisible"),
                Value = "true"
            };
            ownerIconTrigger.Setters.Add(new Setter { Property = CachedImage.SourceProperty, Value = GetImage("ProjectOwnerGray") });
            contributorsIcon.Triggers.Add(ownerIconTrigger);
            contributorsGrid.Children.Add(contributorsIcon);

            var contributorsLabel = new Label();
            Grid.SetColumn(contributorsLabel, 1);
            contributorsLabel.SetBinding(Label.TextProperty, new Binding("ContributorsNumberOrOwnerName"));
            contributorsLabel.TextColor = (Color)GetResource("MediumGreyColor");
            contributorsLabel.FontSize = 12;
            contributorsGrid.Children.Add(contributorsLabel);

            itemGrid.Children.Add(contributorsGrid);

            var bottomSpacer = new BoxView { Margin = new Thickness(16, 0, 0, 0) };
            Grid.SetRow(bottomSpacer, 4);
            Grid.SetColumn(bottomSpacer, 0);
            itemGrid.Children.Add(bottomSpacer);

            // conflictImage and syncImage share column 1. A row span of 5 covers every row except
            // the separator, which keeps the icon centered against the text block. A tap runs the
            // view model command with the row item (".") as the parameter.
            var conflictImage = new SvgCachedImage { Source = GetImage("ProjectError") };
            conflictImage.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.ResolveProjectConflictCommand", source: collectionView));
            conflictImage.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));
            conflictImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsInConflict"));
            Grid.SetRowSpan(conflictImage, 5);
            Grid.SetColumn(conflictImage, 1);
            conflictImage.WidthRequest = 26;
            conflictImage.HeightRequest = 20;
            itemGrid.Children.Add(conflictImage);

            // syncImage runs the same SynchroniseProjectItemCommand as the ProjectRefresh swipe
            // item.
            var syncImage = new SvgCachedImage { Source = GetImage("ProjectRefresh") };
            syncImage.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.SynchroniseProjectItemCommand", source: collectionView));
            syncImage.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));
            syncImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSyncNeeded"));
            syncImage.BackgroundColor = Color.Transparent;
            Grid.SetRowSpan(syncImage, 5);
            Grid.SetColumn(syncImage, 1);
            syncImage.WidthRequest = 26;
            syncImage.HeightRequest = 20;
            itemGrid.Children.Add(syncImage);

            // The empty BoxView fills column 2, which puts fixed space between the status icon and
            // the arrow.
            var iconSpacer = new BoxView();
            Grid.SetRowSpan(iconSpacer, 5);
            Grid.SetColumn(iconSpacer, 2);
            itemGrid.Children.Add(iconSpacer);

            // The arrow is always visible in column 3. The 16 right margin keeps it off the row
            // edge.
            var arrowImage = new SvgCachedImage { Source = GetImage("ArrowGoRight") };
            Grid.SetRowSpan(arrowImage, 5);
            Grid.SetColumn(arrowImage, 3);
            arrowImage.Margin = new Thickness(0, 0, 16, 0);
            arrowImage.BackgroundColor = Color.White;
            arrowImage.HorizontalOptions = LayoutOptions.Center;
            arrowImage.WidthRequest = 10;
            arrowImage.HeightRequest = 20;
            itemGrid.Children.Add(arrowImage);

            // downloadImage shares column 3 with the arrow and is added after it, so it is drawn
            // on top. When IsDownloadNeeded is true, its white background covers the arrow where
            // the two overlap.
            var downloadImage = new SvgCachedImage { Source = GetImage("ProjectDownload") };
            downloadImage.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.DownloadProjectCommand", source: collectionView));
            downloadImage.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));
            downloadImage.Margin = new Thickness(0, 0, 16, 0);
            downloadImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDownloadNeeded"));
            Grid.SetRowSpan(downloadImage, 5);
            Grid.SetColumn(downloadImage, 3);
            downloadImage.HorizontalOptions = LayoutOptions.Center;
            downloadImage.BackgroundColor = Color.White;
            itemGrid.Children.Add(downloadImage);

            // The separator line sits in the 1-unit row and spans all four columns. Its margins of
            // 16 on both sides inset it to match the text and the arrow.
            var bottomLine = new BoxView { Margin = new Thickness(16, 0, 16, 0) };
            Grid.SetRow(bottomLine, 5);
            Grid.SetColumn(bottomLine, 0);
            Grid.SetColumnSpan(bottomLine, 4);
            bottomLine.Color = (Color)GetResource("SmokeGreyColor");
            itemGrid.Children.Add(bottomLine);

            genericSwipeView.Content = itemGrid;
            return genericSwipeView;
        }

        /// <summary>
        /// Creates one swipe action. The image is passed as a name string rather than resolved
        /// through GetImage. Visibility binds to the row item, and the command binds through
        /// collectionView to the page view model. No command parameter is set here.
        /// </summary>
        private SwipeItemView CreateSwipeItem(string image, string visibilityPath, string commandPath)
        {
            var swipeItem = new SwipeItemView();
            swipeItem.SetValue(SwipeItemView.ImageProperty, image);
            swipeItem.SetBinding(SwipeItemView.IsItemVisibleProperty, new Binding(visibilityPath));
            swipeItem.SetBinding(SwipeItemView.CommandProperty, new Binding(commandPath, source: collectionView));
            return swipeItem;
        }

        private object GetResource(string key)
        {
            // Page-level Resources take priority, and application resources are the fallback. The
            // null check covers a page with no resource dictionary.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // An absent key throws here instead of returning null. Callers cast the result to
            // Color, so a resource of another type throws InvalidCastException.
            return Application.Current.Resources[key];
        }

        private static ImageSource GetImage(string imageName)
        {
            // Passes null as the service provider, so this depends on ImageExtension not using it.
            // The result is cast to ImageSource.
            return (ImageSource)((IMarkupExtension)new ImageExtension { ImageName = imageName }).ProvideValue(null);
        }

        private static BindingBase GetTranslation(string text)
        {
            // Also passes a null service provider. It returns the extension's BindingBase, which
            // callers apply with SetBinding on Label.TextProperty.
            return ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = text }).ProvideValue(null);
        }
    }
}
