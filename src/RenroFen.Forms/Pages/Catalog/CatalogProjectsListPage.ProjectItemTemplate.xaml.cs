/*
 * Builds the data template used for each project in the catalog list, creating the row views in
 * code rather than XAML. The template factory creates a fresh grid per item; it shows the
 * project's formatted name, its modification date and an "opened" note, with a separator line at
 * the bottom. A tap on the row runs the list's add-to-project command with that project as the
 * parameter. GetResourceColor supplies every color, reading the page's resources before the
 * application's.
 */
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.ViewModels.Catalog;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Catalog
{
    public partial class CatalogProjectsListPage : BasePage<CatalogProjectsListViewModel>
    {
        private DataTemplate CreateProjectItemTemplate()
        {
            // DataTemplate calls CreateProjectItemView for each item it realizes, so every row
            // gets its own view tree whose bindings resolve against that item.
            return new DataTemplate(CreateProjectItemView);
        }

        private object CreateProjectItemView()
        {
            // The two star rows split equally whatever height is left of the fixed 80 after the
            // name, details and separator rows, which keeps the text block vertically centered
            // above the separator.
            var itemGrid = new Grid
            {
                HeightRequest = 80d,
                RowSpacing = 0d,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            // The command comes from the binding context of collectionView rather than from the
            // item, whose own context would not carry it; the "." parameter passes the tapped item
            // itself.
            itemGrid.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.AddToProjectCommand", source: collectionView));
            itemGrid.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));

            var topSpacer = new BoxView { Margin = new Thickness(16d, 0d, 0d, 0d) };
            Grid.SetRow(topSpacer, 0);
            itemGrid.Children.Add(topSpacer);

            var nameLabel = new Label
            {
                Margin = new Thickness(16d, 0d, 16d, 0d),
                TextColor = GetResourceColor("DarkGreyColor"),
                FontSize = 16d
            };
            Grid.SetRow(nameLabel, 1);
            nameLabel.SetBinding(Label.FormattedTextProperty, new Binding("FormattedName"));
            itemGrid.Children.Add(nameLabel);

            var detailsGrid = new Grid
            {
                Margin = new Thickness(16d, 0d, 16d, 0d),
                ColumnSpacing = 4d,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            Grid.SetRow(detailsGrid, 2);
            Grid.SetColumnSpan(detailsGrid, 2);

            var dateLabel = new Label
            {
                TextColor = GetResourceColor("MediumGreyColor"),
                FontSize = 12d
            };
            Grid.SetColumn(dateLabel, 0);
            dateLabel.SetBinding(Label.TextProperty, new Binding("ModificationDateString"));
            detailsGrid.Children.Add(dateLabel);

            var dotLabel = new Label
            {
                TextColor = GetResourceColor("MediumGreyColor"),
                FontSize = 12d
            };
            Grid.SetColumn(dotLabel, 1);
            // The dot and the opened label share the IsOpened binding, so the dot only appears
            // when the "opened" text follows it.
            dotLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsOpened"));
            dotLabel.SetBinding(Label.TextProperty, Translate("GlobalCenterDot"));
            detailsGrid.Children.Add(dotLabel);

            var openedLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = GetResourceColor("LightBlueColor"),
                FontSize = 12d
            };
            // The star-sized third column gives the opened text whatever width remains after the
            // date and the dot.
            Grid.SetColumn(openedLabel, 2);
            openedLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsOpened"));
            openedLabel.SetBinding(Label.TextProperty, Translate("ValvovanProductScreenCurrentlyOpened"));
            detailsGrid.Children.Add(openedLabel);

            itemGrid.Children.Add(detailsGrid);

            var bottomSpacer = new BoxView { Margin = new Thickness(16d, 0d, 0d, 0d) };
            Grid.SetRow(bottomSpacer, 3);
            itemGrid.Children.Add(bottomSpacer);

            var separator = new BoxView
            {
                Margin = new Thickness(16d, 0d, 16d, 0d),
                Color = GetResourceColor("SmokeGreyColor"),
                HeightRequest = 1d
            };
            // The 1-unit-high separator fills the last auto row, drawing a divider along the
            // bottom of each item.
            Grid.SetRow(separator, 4);
            Grid.SetColumn(separator, 0);
            Grid.SetColumnSpan(separator, 2);
            itemGrid.Children.Add(separator);

            return itemGrid;
        }

        /// <summary>
        /// Colors defined on the page take precedence over application-level colors with the same
        /// key.
        /// </summary>
        private Color GetResourceColor(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (Color)value;
            }

            // If neither dictionary holds the key the indexer throws, and a value that is not a
            // Color fails the cast, so every key used above must be defined as a Color.
            return (Color)Application.Current.Resources[key];
        }
    }
}
