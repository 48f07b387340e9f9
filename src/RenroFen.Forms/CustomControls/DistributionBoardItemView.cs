/*
 * Builds a distribution board card in code from the BoardItemViews helpers, stacking them
 * vertically in the order they are added. The card's BindingContext is the board item, so label
 * texts and visibility flags resolve against the item. Commands resolve against the BindingContext
 * of the enclosing Page, and each button passes the item itself as its parameter. Only the
 * add-meter button's visibility is bound to the card's own IsAddAnotherMeterVisible rather than to
 * the item.
 */
using RenroFen.Forms.Converters;
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    /// <summary>
    /// A distribution board card: its name, enclosure, rails, products and accessories, and the
    /// button that completes or modifies it; a further button adds a meter board when allowed.
    /// Commands are the boards summary view model's, found on the page.
    /// </summary>
    public class DistributionBoardItemView : ContentView
    {
        /// <summary>
        /// No default value is given, so for this bool it is false and the add-meter button stays
        /// hidden until the property is set.
        /// </summary>
        public static readonly BindableProperty IsAddAnotherMeterVisibleProperty = BindableProperty.Create(nameof(IsAddAnotherMeterVisible), typeof(bool), typeof(DistributionBoardItemView));

        public DistributionBoardItemView()
        {
            var layout = new StackLayout { Padding = 16 };
            layout.Children.Add(BoardItemViews.Label("Name", FontAttributes.Bold));
            layout.Children.Add(BoardItemViews.Label("EnclosureFamilyRangeName"));
            layout.Children.Add(BoardItemViews.Label("NumberOfRailsOnTheBoard", converter: new NumberOfRailsToStringConverter()));
            layout.Children.Add(BoardItemViews.Label("NumberOfProducts", converter: new NumberOfProductsToStringConverter()));
            layout.Children.Add(BoardItemViews.Label("NumberOfVisionProductAccessories", converter: new NumberOfAccessoriesToStringConverter()));
            layout.Children.Add(BoardItemViews.Button("CompleteOrModifyButtonText", "ViewAndEditBoardCommand"));
            layout.Children.Add(BoardItemViews.TranslatedButton("DistributionBoardSummaryScreenConfigureEnclosureAndComplements", "ConfigureEnclosureAndComplementsCommand", "IsFullyConfigurableDistributionBoard"));
            layout.Children.Add(BoardItemViews.TranslatedButton("DistributionBoardSummaryScreenViewAndEditCommunication", "ViewAndEditCommunicationBoxCommand", "HasCommunicationBox"));
            layout.Children.Add(BoardItemViews.TranslatedButton("DistributionBoardSummaryScreenConvertInManualMode", "ConvertInManualModeCommand"));
            layout.Children.Add(BoardItemViews.TranslatedButton("ComplianceReportScreenTitle", "GoToComplianceReportCommand", "IsComplianceVisible"));
            layout.Children.Add(BoardItemViews.TranslatedButton("GlobalMore", "ThreeDotsMenuCommand"));
            // A null text path leaves Text unbound here, so the translated binding on the next
            // line is the only one.
            var addMeterButton = BoardItemViews.Button(null, "AddBoardCommand");
            addMeterButton.SetBinding(Button.TextProperty, new MarkupExtensions.TranslateExtension { Text = "BoardsSummaryAdd" }.ProvideValue(null));
            // The source is the card itself, not its BindingContext, so the board item cannot
            // change this visibility; only what sets the property on the card can.
            addMeterButton.SetBinding(IsVisibleProperty, new Binding(nameof(IsAddAnotherMeterVisible), source: this));
            layout.Children.Add(addMeterButton);
            Content = layout;
        }

        public bool IsAddAnotherMeterVisible
        {
            get => (bool)GetValue(IsAddAnotherMeterVisibleProperty);
            set => SetValue(IsAddAnotherMeterVisibleProperty, value);
        }
    }

    /// <summary>
    /// The parts the board cards share.
    /// </summary>
    internal static class BoardItemViews
    {
        internal static Label Label(string path, FontAttributes attributes = FontAttributes.None, IValueConverter converter = null)
        {
            var label = new Label { FontAttributes = attributes };
            // Fully qualified because inside this class the name Label refers to this helper
            // method.
            label.SetBinding(Xamarin.Forms.Label.TextProperty, new Binding(path, converter: converter));
            return label;
        }

        /// <summary>
        /// A button whose command is the page view model's, reached through the page.
        /// </summary>
        /// <summary>
        /// A button titled with a translated resource, shown while the item's flag at
        /// <paramref name="visiblePath"/> (if any) is true.
        /// </summary>
        internal static Button TranslatedButton(string textKey, string commandPath, string visiblePath = null)
        {
            // The null text path skips the Text binding in Button, so it does not conflict with
            // the translated text set next.
            var button = Button(null, commandPath);
            button.SetBinding(Xamarin.Forms.Button.TextProperty, new MarkupExtensions.TranslateExtension { Text = textKey }.ProvideValue(null));
            // Without a path the button is always visible.
            if (visiblePath != null)
                button.SetBinding(VisualElement.IsVisibleProperty, visiblePath);
            return button;
        }

        internal static Button Button(string textPath, string commandPath)
        {
            var button = new Button();
            if (textPath != null)
                button.SetBinding(Xamarin.Forms.Button.TextProperty, textPath);
            // The path starts with BindingContext because the source is the ancestor Page itself;
            // the command resolves only once the card has a Page ancestor.
            button.SetBinding(Xamarin.Forms.Button.CommandProperty, new Binding("BindingContext." + commandPath, source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(Page))));
            // "." binds the card's own BindingContext, the board item, so the shared page command
            // knows which board was tapped.
            button.SetBinding(Xamarin.Forms.Button.CommandParameterProperty, ".");
            return button;
        }
    }
}
