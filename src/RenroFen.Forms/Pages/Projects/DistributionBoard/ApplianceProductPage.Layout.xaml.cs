/*
 * Builds the page in code: a header, a grouped list whose item template a selector picks, a
 * preference picker overlaid on the header row, and two flag-bound popups spanning both rows.
 */
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.DataTemplateSelectors;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.Forms.ResourceDictionaries;
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
    public partial class ApplianceProductPage : BasePage<ApplianceProductViewModel>
    {
        private void InitializeComponent()
        {
            var globalResources = new GlobalResourceDictionary();

            var resources = new ResourceDictionary();
            resources.MergedDictionaries.Add(globalResources);
            var genericLabelItemTemplate = new DataTemplate(LoadDataTemplate);
            resources.Add("GenericLabelItemTemplate", genericLabelItemTemplate);
            var applianceItemDataTemplate = new DataTemplate(new ApplianceItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate);
            resources.Add("ApplianceItemDataTemplate", applianceItemDataTemplate);
            Resources.Add(resources);

            var templateSelector = new ApplianceProductDataTemplateSelector
            {
                GenericLabelItemTemplate = genericLabelItemTemplate,
                ApplianceItemDataTemplate = applianceItemDataTemplate
            };
            Resources.Add("ApplianceProductDataTemplateSelector", templateSelector);

            var grid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                BackgroundColor = Color.White
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var header = new GeneralHeaderView();
            Grid.SetRow(header, 0);
            header.SetValue(GeneralHeaderView.IsBackVisibleProperty, true);
            header.SetBinding(GeneralHeaderView.BackCommandProperty, "CloseCommand");
            header.SetBinding(GeneralHeaderView.TitleProperty, Translate("ApplianceScreenTitle"));
            grid.Children.Add(header);

            collectionView = new CollectionView
            {
                IsGrouped = true,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                ItemTemplate = templateSelector
            };
            Grid.SetRow(collectionView, 1);
            // The appliance template finds collectionView by name.
            NameScope.SetNameScope(this, new NameScope());
            NameScope.GetNameScope(this).RegisterName("collectionView", collectionView);
            collectionView.SetBinding(ItemsView.ItemsSourceProperty, "Appliances");
            grid.Children.Add(collectionView);

            var preferenceLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 5,
                Margin = new Thickness(0, 0, 16, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(preferenceLayout, 0);
            preferenceLayout.SetBinding(VisualElement.IsVisibleProperty, "CanSelectProductTypePreference");
            preferenceLayout.SetBinding(TapHelper.CommandProperty, "OpenProductTypePreferenceCommand");

            var preferenceLabel = new Label
            {
                FontSize = 12,
                TextColor = (Color)globalResources["MediumGreyColor"]
            };
            preferenceLabel.SetBinding(Label.TextProperty, Translate("ApplianceProductScreenRCBO"));
            var mcbLabelTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsMCBProductTypePreferenceSelected"),
                Value = "True"
            };
            mcbLabelTrigger.Setters.Add(new Setter
            {
                Property = Label.TextProperty,
                Value = Translate("ApplianceProductScreenMCB")
            });
            preferenceLabel.Triggers.Add(mcbLabelTrigger);
            preferenceLayout.Children.Add(preferenceLabel);

            var arrowImage = new SvgCachedImage
            {
                WidthRequest = 16,
                Margin = new Thickness(0, 0, 0, 0),
                Source = (ImageSource)((IMarkupExtension)new ImageExtension { ImageName = "ArrowMediumGreyDown" }).ProvideValue(null),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            preferenceLayout.Children.Add(arrowImage);
            grid.Children.Add(preferenceLayout);

            var productTypePopup = new PopupView();
            productTypePopup.SetBinding(PopupView.TitleProperty, Translate("ApplianceProductScreenProductType"));
            productTypePopup.SetBinding(PopupView.IsPopupVisibleProperty, "IsProductTypePopupVisible");
            Grid.SetRowSpan(productTypePopup, 2);

            var productTypeLayout = new StackLayout { Spacing = 0 };

            var standardProductView = new GenericValueView();
            standardProductView.SetBinding(GenericValueView.TextProperty, "SelectedApplianceProductItem.StandardProductText");
            standardProductView.SetBinding(GenericValueView.IsSelectedProperty, new Binding(
                "SelectedApplianceProductItem.IsMultiOutgoingProductSelected",
                converter: (IValueConverter)globalResources["InverseBoolConverter"]));
            standardProductView.SetBinding(TapHelper.CommandProperty, "SelectedStandardProductCommand");
            productTypeLayout.Children.Add(standardProductView);

            var multiOutgoingProductView = new GenericValueView();
            multiOutgoingProductView.SetBinding(GenericValueView.TextProperty, "SelectedApplianceProductItem.MultiOutgoingProductText");
            multiOutgoingProductView.SetBinding(GenericValueView.IsSelectedProperty, "SelectedApplianceProductItem.IsMultiOutgoingProductSelected");
            multiOutgoingProductView.SetBinding(TapHelper.CommandProperty, "SelectedMultiOutgoingProductCommand");
            productTypeLayout.Children.Add(multiOutgoingProductView);

            productTypePopup.Content = productTypeLayout;
            grid.Children.Add(productTypePopup);

            var preferencePopup = new PopupView();
            preferencePopup.SetBinding(PopupView.TitleProperty, Translate("ApplianceProductScreenProductTypePreference"));
            preferencePopup.SetBinding(PopupView.IsPopupVisibleProperty, "IsProductTypePreferencePopupVisible");
            Grid.SetRowSpan(preferencePopup, 2);

            var preferenceOptionsLayout = new StackLayout { Spacing = 0 };

            var mcbView = new GenericValueView();
            mcbView.SetBinding(GenericValueView.TextProperty, Translate("ApplianceProductScreenMCB"));
            mcbView.SetValue(GenericValueView.IsSelectedProperty, false);
            mcbView.SetBinding(TapHelper.CommandProperty, "SelectedMCBProductCommand");
            var mcbSelectedTrigger = new DataTrigger(typeof(GenericValueView))
            {
                Binding = new Binding("IsMCBProductTypePreferenceSelected"),
                Value = "True"
            };
            mcbSelectedTrigger.Setters.Add(new Setter { Property = GenericValueView.IsSelectedProperty, Value = true });
            mcbView.Triggers.Add(mcbSelectedTrigger);
            preferenceOptionsLayout.Children.Add(mcbView);

            var rcboView = new GenericValueView();
            rcboView.SetBinding(GenericValueView.TextProperty, Translate("ApplianceProductScreenRCBO"));
            rcboView.SetValue(GenericValueView.IsSelectedProperty, false);
            rcboView.SetBinding(TapHelper.CommandProperty, "SelectedRCBOProductCommand");
            var rcboSelectedTrigger = new DataTrigger(typeof(GenericValueView))
            {
                Binding = new Binding("IsMCBProductTypePreferenceSelected"),
                Value = "False"
            };
            rcboSelectedTrigger.Setters.Add(new Setter { Property = GenericValueView.IsSelectedProperty, Value = true });
            rcboView.Triggers.Add(rcboSelectedTrigger);
            preferenceOptionsLayout.Children.Add(rcboView);

            preferencePopup.Content = preferenceOptionsLayout;
            grid.Children.Add(preferencePopup);

            Content = grid;
        }

        /// <summary>
        /// Turns a translation key into a binding by calling the markup extension directly, with no
        /// service provider.
        /// </summary>
        private static BindingBase Translate(string key)
        {
            return ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
