/*
 * Builds in code the view for one rail cell of the page's rail list. The cell is a grid with a
 * 40-unit column holding the rail's order number and a second column where a horizontal scroll of
 * placeholder modules sits under a RailView of product groups. Per-rail data (Order,
 * IsCurrentRail, PlaceholderModules, RailProductsGroups) binds to the cell's own context.
 * Commands, selection and position bind to the BindingContext of the page's "collectionView", so
 * every rail reports to the same page view model. Colours are looked up through the nearest
 * elements, then parentValues, then the application. Both root and parentValues must be set before
 * LoadDataTemplate runs.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using RenroFen.Forms.Behaviors;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.Helpers;


namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
    public partial class CommunicationBoxMainCustomizationPage : BaseRailedBoardMainPage<RenroFen.ViewModels.Projects.DistributionBoard.CommunicationBoxMainCustomizationViewModel>
    {
        private sealed partial class RailItemTemplate
        {
            /// <summary>
            /// Outer objects searched for resources after the elements passed to FindResource; null
            /// counts as none.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Page that supplies the "collectionView" element and PlaceholderModuleTemplate; a
            /// null value fails at the first FindByName call.
            /// </summary>
            internal CommunicationBoxMainCustomizationPage root;

            internal object LoadDataTemplate()
            {
                var railGrid = new Grid { RowSpacing = 0d };
                var horizontalList = new RailView();

                // Gives the cell its own name scope so "horizontalList" resolves per cell instead
                // of clashing across rails.
                var nameScope = new NameScope();
                NameScope.SetNameScope(railGrid, nameScope);
                ((INameScope)nameScope).RegisterName("horizontalList", horizontalList);
                // Keeps any StyleId already set and only fills an empty one with the registered
                // name.
                if (horizontalList.StyleId == null)
                {
                    horizontalList.StyleId = "horizontalList";
                }

                // Used only as a binding source, so the Binding paths below start at this
                // element's BindingContext rather than the rail item.
                var collectionView = root.FindByName<object>("collectionView");

                // A single Auto row puts the scroll and the RailView in the same cell of column 1;
                // the RailView is added later, so it is drawn over the placeholders.
                railGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                railGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40d) });
                railGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var orderLabel = new Label
                {
                    MaxLines = 1,
                    FontSize = 32d,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(0d, 40d, 0d, 0d)
                };
                Grid.SetColumn(orderLabel, 0);
                orderLabel.SetBinding(Label.TextProperty, "Order");
                // Starting colour; the two triggers below then switch it between blue for the
                // current rail and grey for others.
                orderLabel.TextColor = (Color)FindResource("SmokeGreyColor", orderLabel, railGrid);
                orderLabel.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.OnRailSelectedCommand", source: collectionView));
                // Sends the rail item itself as the parameter, so the command knows which rail was
                // tapped.
                orderLabel.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));

                var currentRailTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsCurrentRail"),
                    Value = "True"
                };
                currentRailTrigger.Setters.Add(new Setter
                {
                    Property = Label.TextColorProperty,
                    Value = FindResource("DarkBlueColor", orderLabel, railGrid)
                });
                orderLabel.Triggers.Add(currentRailTrigger);

                var otherRailTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsCurrentRail"),
                    Value = "False"
                };
                otherRailTrigger.Setters.Add(new Setter
                {
                    Property = Label.TextColorProperty,
                    Value = FindResource("SmokeGreyColor", orderLabel, railGrid)
                });
                orderLabel.Triggers.Add(otherRailTrigger);

                railGrid.Children.Add(orderLabel);

                var placeholderScroll = new ScrollView
                {
                    Margin = new Thickness(0d, 0d, 0d, 50d),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Orientation = ScrollOrientation.Horizontal,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Never
                };
                Grid.SetColumn(placeholderScroll, 1);
                placeholderScroll.Behaviors.Add(new RailScrollViewBehavior());

                var placeholderStack = new StackLayout
                {
                    Spacing = 0d,
                    Orientation = StackOrientation.Horizontal
                };
                placeholderStack.SetBinding(BindableLayout.ItemsSourceProperty, "PlaceholderModules");

                // Each entry of PlaceholderModules is drawn with the page's shared placeholder
                // template.
                BindableLayout.SetItemTemplate(placeholderStack, root.PlaceholderModuleTemplate);

                placeholderScroll.Content = placeholderStack;
                railGrid.Children.Add(placeholderScroll);

                horizontalList.Margin = new Thickness(0d, 25d, 0d, 0d);
                horizontalList.HeightRequest = 300d;
                horizontalList.SetBinding(RailView.ItemsSelectedCommandProperty, new Binding("BindingContext.OnProductSelectedCommand", source: collectionView));
                horizontalList.SetBinding(RailView.ItemLongTapCommandProperty, new Binding("BindingContext.ItemLongTapCommand", source: collectionView));
                horizontalList.SetBinding(RailView.ItemsSourceProperty, "RailProductsGroups");
                // Selection and X position live on the page view model, so all rails share one
                // selected product.
                horizontalList.SetBinding(RailView.SelectedItemProperty, new Binding("BindingContext.SelectedProduct", source: collectionView));
                horizontalList.SetBinding(RailView.SelectedProductXPositionProperty, new Binding("BindingContext.SelectedProductXPosition", source: collectionView));
                Grid.SetColumn(horizontalList, 1);
                railGrid.Children.Add(horizontalList);

                return railGrid;
            }

            /// <summary>
            /// Puts the given objects ahead of the inherited ones; for example nearest [orderLabel,
            /// railGrid] and parentValues [a, b] give [orderLabel, railGrid, a, b].
            /// </summary>
            private object[] WithParents(params object[] nearest)
            {
                var inherited = parentValues ?? new object[0];
                var all = new object[nearest.Length + inherited.Length];
                Array.Copy(nearest, 0, all, 0, nearest.Length);
                Array.Copy(inherited, 0, all, nearest.Length, inherited.Length);
                return all;
            }

            /// <summary>
            /// Returns the first match in search order, skipping non-VisualElement entries, then
            /// tries application resources, and returns null if no dictionary has the key.
            /// </summary>
            private object FindResource(string key, params object[] nearest)
            {
                foreach (var parent in WithParents(nearest))
                {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                    {
                        return value;
                    }
                }

                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                {
                    return appValue;
                }

                return null;
            }
        }
    }
}
