/*
 * Builds item views in code for a Xamarin.Forms resource dictionary: a backlight block with a
 * switch header over a bindable list of radio options, an image details row, and an add-item row.
 * Each view binds its display properties to the item it is templated for. Taps are routed through
 * TapHelper's attached command, with the item itself as the parameter. Commands are looked up on
 * an ancestor collection's binding context, except for backlight options, which take theirs from
 * the header switch's binding context.
 */
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.ResourceDictionaries
{
    public partial class WiringAccessoriesResourceDictionary : ResourceDictionary
    {
        private View CreateBacklightOptionsView()
        {
            var container = new StackLayout();

            var genericSwitchTitleView = new GenericSwitchTitleView();
            // Keeps any StyleId the control already carries and replaces only a null one with a
            // fixed name.
            if (genericSwitchTitleView.StyleId == null)
            {
                genericSwitchTitleView.StyleId = "genericSwitchTitleView";
            }
            genericSwitchTitleView.SetBinding(GenericSwitchTitleView.IsSelectedProperty, new Binding("IsSelected"));
            genericSwitchTitleView.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEnabled"));
            genericSwitchTitleView.SetBinding(GenericSwitchTitleView.TitleProperty, new Binding("Label"));
            genericSwitchTitleView.SetValue(GenericSwitchTitleView.IsBottomBorderVisibleProperty, false);
            // The command is found on the nearest CollectionView ancestor's BindingContext rather
            // than on the item, while the parameter is the item, so the shared command learns
            // which backlight item was toggled.
            genericSwitchTitleView.SetBinding(TapHelper.CommandProperty, new Binding(
                "BindingContext.SelectionChangedCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))));
            genericSwitchTitleView.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));
            container.Children.Add(genericSwitchTitleView);

            var optionsLayout = new StackLayout();
            optionsLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("BacklightOptions"));
            optionsLayout.SetValue(StackLayout.SpacingProperty, 0d);
            // Every option created by this template captures the same header instance, so all
            // options of one block resolve their command through that header.
            optionsLayout.SetValue(BindableLayout.ItemTemplateProperty, new DataTemplate(() => CreateBacklightOptionView(genericSwitchTitleView)));
            container.Children.Add(optionsLayout);

            return container;
        }

        private View CreateBacklightOptionView(GenericSwitchTitleView genericSwitchTitleView)
        {
            var radioView = new GenericRadioView();
            // The top padding of -26 pulls each radio row 26 units upward; with the options
            // layout's spacing set to zero, the rows sit tightly under the header.
            radioView.SetValue(Layout.PaddingProperty, new Thickness(0d, -26d, 0d, 0d));
            radioView.SetBinding(GenericRadioView.IsSelectedProperty, new Binding("IsSelected"));
            radioView.SetBinding(GenericRadioView.LabelProperty, new Binding("Label"));
            radioView.SetBinding(GenericRadioView.DescriptionProperty, new Binding("Description"));
            radioView.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEnabled"));
            // Using the header as the source makes the path resolve against the header's
            // BindingContext, which is the backlight item, not the option. The command therefore
            // belongs to the parent item, and the tapped option is passed as the parameter.
            radioView.SetBinding(TapHelper.CommandProperty, new Binding(
                "BindingContext.ItemSelectedCommand",
                source: genericSwitchTitleView));
            radioView.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));
            return radioView;
        }

        private View CreateImageDetailsView()
        {
            var detailsView = new GenericImageDetailsView();
            detailsView.SetBinding(GenericImageDetailsView.TitleProperty, new Binding("Label"));
            detailsView.SetBinding(GenericImageDetailsView.DescriptionProperty, new Binding("SecondLabel"));
            detailsView.SetBinding(GenericImageDetailsView.SecondDescriptionProperty, new Binding("ThirdLabel"));
            // The command is taken from the selected tab's view model on the nearest
            // CustomCollectionView, so it follows whichever tab is currently selected.
            detailsView.SetBinding(TapHelper.CommandProperty, new Binding(
                "BindingContext.SelectedTabViewModel.ItemSelectedCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CustomCollectionView))));
            detailsView.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));
            return detailsView;
        }

        private View CreateAddItemView()
        {
            var addItemView = new GenericAddItemView();
            addItemView.SetBinding(GenericAddItemView.TitleProperty, new Binding("Label"));
            // This uses the same command path as the details view, so the tab's view model can
            // tell the two apart only by the item passed as the parameter.
            addItemView.SetBinding(TapHelper.CommandProperty, new Binding(
                "BindingContext.SelectedTabViewModel.ItemSelectedCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CustomCollectionView))));
            addItemView.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));
            return addItemView;
        }
    }
}
