/*
 * Builds the view trees for three item templates kept in a shared resource dictionary: a section
 * heading, a radio row, and a radio row with a quantity. Each loader holds the owning dictionary
 * in root. Each loader's LoadDataTemplate creates fresh controls on every call, binds them to item
 * properties by name, and returns a wrapping StackLayout. In both radio rows, a tap runs the
 * SelectionChangedCommand found on the nearest enclosing CollectionView's binding context, with
 * the tapped item as the parameter.
 */
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.Helpers;
using Xamarin.Forms;

namespace RenroFen.Forms.ResourceDictionaries
{
    public partial class GlobalResourceDictionary : ResourceDictionary
    {
        private sealed class SectionHeaderLoader
        {
            internal object[] parentValues;

            /// <summary>
            /// Must be set before LoadDataTemplate runs, because the style lookup below reads it.
            /// </summary>
            internal GlobalResourceDictionary root;

            public SectionHeaderLoader()
            {
            }

            internal object LoadDataTemplate()
            {
                var titleLabel = new Label();
                var layout = new StackLayout();
                // Thickness order is left, top, right, bottom, so the title gets 16 at the sides,
                // 24 above and 16 below.
                layout.Padding = new Thickness(16, 24, 16, 16);
                titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
                // The indexer lookup fails if the dictionary has no entry with this key, and the
                // cast fails if that entry is not a Style.
                titleLabel.Style = (Style)root["BigBlueLabelStyle"];
                layout.Children.Add(titleLabel);
                return layout;
            }
        }
        
        private sealed class RadioItemLoader
        {
            internal object[] parentValues;
            
            internal GlobalResourceDictionary root;
            
            public RadioItemLoader()
            {
            }
            
            internal object LoadDataTemplate()
            {
                var radioView = new GenericRadioView();
                var layout = new StackLayout();
                // Each path is resolved against the item the row is bound to, so item objects need
                // properties with these exact names.
                radioView.SetBinding(GenericRadioView.IsSelectedProperty, new Binding("IsSelected"));
                radioView.SetBinding(GenericRadioView.LabelProperty, new Binding("Label"));
                radioView.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEnabled"));
                radioView.SetBinding(GenericRadioView.IsInformationVisibleProperty, new Binding("IsInformationVisible"));
                // FindAncestor walks up from the row to the nearest CollectionView, so the command
                // comes from that list's binding context rather than from the item.
                radioView.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.SelectionChangedCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))));
                // Binding to "." passes the item itself, which tells the command which row was
                // tapped.
                radioView.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));
                layout.Children.Add(radioView);
                return layout;
            }
        }
        
        private sealed class RadioWithQuantityItemLoader
        {
            internal object[] parentValues;
            
            internal GlobalResourceDictionary root;
            
            public RadioWithQuantityItemLoader()
            {
            }
            
            internal object LoadDataTemplate()
            {
                var radioView = new GenericRadioWithQuantityView();
                var layout = new StackLayout();
                // Only horizontal padding of 16 per side, whereas the plain radio row adds none.
                layout.Padding = new Thickness(16, 0, 16, 0);
                radioView.SetBinding(GenericRadioWithQuantityView.IsSelectedProperty, new Binding("IsSelected"));
                radioView.SetBinding(GenericRadioWithQuantityView.LabelProperty, new Binding("Label"));
                radioView.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEnabled"));
                radioView.SetBinding(GenericRadioWithQuantityView.SecondLabelProperty, new Binding("SecondLabel"));
                radioView.SetBinding(GenericRadioWithQuantityView.QuantityProperty, new Binding("Quantity"));
                // The quantity and both of its bounds come from the item, so each row can have its
                // own range.
                radioView.SetBinding(GenericRadioWithQuantityView.MinimumQuantityProperty, new Binding("MinimumQuantity"));
                radioView.SetBinding(GenericRadioWithQuantityView.MaximumQuantityProperty, new Binding("MaximumQuantity"));
                radioView.SetBinding(GenericRadioWithQuantityView.IsInformationVisibleProperty, new Binding("IsInformationVisible"));
                radioView.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.SelectionChangedCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))));
                radioView.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));
                layout.Children.Add(radioView);
                return layout;
            }
        }
        
        private sealed partial class EmptyTemplateLoader
        {
            internal object[] parentValues;
            
            /// <summary>
            /// Holds the owning dictionary, like root in the other loaders.
            /// </summary>
            internal GlobalResourceDictionary root;
            
            public EmptyTemplateLoader()
            {
            }
        }
    }
}
