/*
 * Builds the page in code: a header, a flow-products banner, a product list whose row templates
 * come from a selector, and a bound selection and quantity summary.
 */
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.DataTemplateSelectors;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.Forms.ResourceDictionaries;
using RenroFen.ViewModels.Projects;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
    public partial class ShoppingListProductsPage: BasePage<ShoppingListProductsViewModel>
    {
        private Grid mainGrid;
        private GeneralHeaderView header;
        private CollectionView collectionView;

        /// <summary>
        /// Both templates must be added to resources before the selector is built, because it reads
        /// them back by key.
        /// </summary>
        private void InitializeComponent() {
            var resources = new ResourceDictionary();
            resources.MergedDictionaries.Add(new GlobalResourceDictionary());
            Resources = resources;

            var productTemplate = new DataTemplate(LoadDataTemplate);
            resources.Add("ShoppingListProductDataTemplate", productTemplate);

            var obsoleteProductTemplate = LoadObsoleteProductDataTemplate();
            resources.Add("ShoppingListObsoleteProductDataTemplate", obsoleteProductTemplate);

            var templateSelector = new ShoppingListProductDataTemplateSelector {
                ShoppingListProductDataTemplate = (DataTemplate)resources["ShoppingListProductDataTemplate"],
                ShoppingListObsoleteProductDataTemplate = (DataTemplate)resources["ShoppingListObsoleteProductDataTemplate"]
            };
            resources.Add("ShoppingListProductDataTemplateSelector", templateSelector);

            mainGrid = new Grid {
                StyleId = "mainGrid",
                RowSpacing = 0,
                RowDefinitions = {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            header = new GeneralHeaderView { StyleId = "header" };
            Grid.SetRow(header, 0);
            header.SetValue(GeneralHeaderView.IsBackVisibleProperty, true);
            header.SetBinding(GeneralHeaderView.TitleProperty, "Title");
            header.SetBinding(GeneralHeaderView.BackCommandProperty, "CloseCommand");
            mainGrid.Children.Add(header);

            var flowProductsBanner = new GenericIconBannerView();
            flowProductsBanner.SetBinding(VisualElement.IsVisibleProperty, "HasFlowProducts");
            Grid.SetRow(flowProductsBanner, 1);
            flowProductsBanner.SetBinding(GenericIconBannerView.TextProperty,
                ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = "ProjectShoppingListFlowProductsBannerText" }).ProvideValue(null));
            mainGrid.Children.Add(flowProductsBanner);

            collectionView = new CollectionView { StyleId = "collectionView" };
            // The obsolete product row finds collectionView by name.
            NameScope.SetNameScope(this, new NameScope());
            NameScope.GetNameScope(this).RegisterName("collectionView", collectionView);
            Grid.SetRow(collectionView, 2);
            collectionView.SetBinding(ItemsView.ItemsSourceProperty, "Products");
            collectionView.ItemTemplate = (DataTemplate)resources["ShoppingListProductDataTemplateSelector"];

            var selectionCheckbox = new ShoppingListCheckboxView();
            selectionCheckbox.SetBinding(ShoppingListCheckboxView.IsCheckedProperty, "IsSelectionChecked");
            selectionCheckbox.SetBinding(ShoppingListCheckboxView.TextProperty, "SelectionText");
            selectionCheckbox.SetValue(ShoppingListCheckboxView.IsSelectionProperty, true);
            selectionCheckbox.SetBinding(TapHelper.CommandProperty, "SelectionCommand");
            selectionCheckbox.SetBinding(VisualElement.IsVisibleProperty, "IsSelectable");
            var hiddenTrigger = new Trigger(typeof(ShoppingListCheckboxView)) {
                Property = VisualElement.IsVisibleProperty,
                Value = false
            };
            hiddenTrigger.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 0d });
            selectionCheckbox.Triggers.Add(hiddenTrigger);
            collectionView.Header = selectionCheckbox;
            mainGrid.Children.Add(collectionView);

            var summaryGrid = new Grid {
                RowSpacing = 8,
                BackgroundColor = (Color)resources["DarkGreyColor"],
                RowDefinitions = {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions = {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                HeightRequest = 72
            };
            Grid.SetRow(summaryGrid, 3);

            var selectedProductsCaption = new Label {
                TextColor = Color.White,
                FontSize = 14,
                Margin = new Thickness(16, 14, 0, 0),
                MaxLines = 2,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(selectedProductsCaption, 0);
            Grid.SetColumn(selectedProductsCaption, 0);
            selectedProductsCaption.SetBinding(Label.TextProperty,
                ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = "ShoppingListProductTotalSelectProducts" }).ProvideValue(null));
            summaryGrid.Children.Add(selectedProductsCaption);

            var selectedProductsValue = new Label {
                TextColor = Color.White,
                FontSize = 14,
                Margin = new Thickness(0, 14, 16, 0),
                MaxLines = 2,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(selectedProductsValue, 0);
            Grid.SetColumn(selectedProductsValue, 1);
            selectedProductsValue.SetBinding(Label.TextProperty, "SelectedProductsMessage");
            summaryGrid.Children.Add(selectedProductsValue);

            var totalQuantityCaption = new Label {
                TextColor = Color.White,
                FontSize = 14,
                Margin = new Thickness(16, 0, 16, 14),
                MaxLines = 2,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(totalQuantityCaption, 1);
            Grid.SetColumn(totalQuantityCaption, 0);
            totalQuantityCaption.SetBinding(Label.TextProperty,
                ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = "ShoppingListProductTotalQuantity" }).ProvideValue(null));
            summaryGrid.Children.Add(totalQuantityCaption);

            var totalQuantityValue = new Label {
                TextColor = Color.White,
                FontSize = 14,
                Margin = new Thickness(0, 0, 16, 14),
                MaxLines = 2,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(totalQuantityValue, 1);
            Grid.SetColumn(totalQuantityValue, 1);
            totalQuantityValue.SetBinding(Label.TextProperty, "TotalProductsQuantityMessage");
            summaryGrid.Children.Add(totalQuantityValue);

            mainGrid.Children.Add(summaryGrid);

            Content = mainGrid;
        }
    }
}
