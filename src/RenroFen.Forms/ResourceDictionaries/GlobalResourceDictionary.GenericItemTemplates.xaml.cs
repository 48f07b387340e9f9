/*
 * Builds code-defined DataTemplates for generic list rows hosted in a CollectionView, each
 * template creating a custom view and binding its properties to the row item. The switch, checkbox
 * and key-value templates also set a tap command taken from the enclosing CollectionView's binding
 * context, with the tapped item as the parameter, so one command handles taps for all of those
 * rows.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.Helpers;

namespace RenroFen.Forms.ResourceDictionaries
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GlobalResourceDictionary : ResourceDictionary
    {
        public GlobalResourceDictionary()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resolves at bind time by walking up the visual tree to the nearest CollectionView
        /// ancestor and reading SelectionChangedCommand from that ancestor's BindingContext, so the
        /// command comes from the list's owner rather than from the row item. A new Binding is
        /// built on each call.
        /// </summary>
        private static Binding CreateSelectionChangedCommandBinding()
        {
            return new Binding(
                "BindingContext.SelectionChangedCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView)));
        }

        private static DataTemplate CreateSwitchItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var switchView = new GenericSwitchTitleView();
                switchView.SetBinding(GenericSwitchTitleView.IsSelectedProperty, "IsSelected");
                switchView.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
                switchView.SetBinding(GenericSwitchTitleView.TitleProperty, "Label");
                switchView.SetBinding(TapHelper.CommandProperty, CreateSelectionChangedCommandBinding());
                // The "." path binds the parameter to the row's whole binding context, so the
                // command receives the item object itself.
                switchView.SetBinding(TapHelper.CommandParameterProperty, ".");

                // Here the template root is a StackLayout rather than the switch view, and the
                // child inherits the item as its binding context, so the bindings above still
                // resolve.
                var layout = new StackLayout();
                layout.Children.Add(switchView);
                return layout;
            });
        }

        private static DataTemplate CreateCheckboxItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var checkboxView = new GenericCheckboxTitleView();
                // The same IsSelected flag drives the switch template, so either template shows
                // the item's one selection state.
                checkboxView.SetBinding(GenericCheckboxTitleView.IsCheckedProperty, "IsSelected");
                checkboxView.SetBinding(GenericCheckboxTitleView.TextProperty, "Label");
                checkboxView.SetBinding(TapHelper.CommandProperty, CreateSelectionChangedCommandBinding());
                checkboxView.SetBinding(TapHelper.CommandParameterProperty, ".");
                return checkboxView;
            });
        }

        private static DataTemplate CreateKeyValueItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var keyValueView = new GenericKeyValueView();
                keyValueView.SetBinding(GenericKeyValueView.TitleProperty, "KeyLabel");
                keyValueView.SetBinding(GenericKeyValueView.ValueProperty, "ValueLabel");
                keyValueView.SetBinding(GenericKeyValueView.IsArrowVisibleProperty, "IsArrowVisible");
                keyValueView.SetBinding(TapHelper.CommandProperty, CreateSelectionChangedCommandBinding());
                keyValueView.SetBinding(TapHelper.CommandParameterProperty, ".");
                return keyValueView;
            });
        }

        private static DataTemplate CreateEntryItemTemplate()
        {
            return new DataTemplate(() =>
            {
                // This template binds only the text and placeholder and sets no tap command,
                // unlike the other templates.
                var entryView = new GenericEntryView();
                entryView.SetBinding(GenericEntryView.TextProperty, "Text");
                entryView.SetBinding(GenericEntryView.PlaceholderProperty, "PlaceHolder");
                return entryView;
            });
        }
    }
}
