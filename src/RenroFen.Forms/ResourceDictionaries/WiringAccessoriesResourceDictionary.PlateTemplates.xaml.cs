/*
 * Builds, in code, the item templates for plate lists: each template creates a detail or radio
 * view, binds its text and image properties to the item's properties, and routes taps to the
 * enclosing CollectionView's SelectionChangedCommand with the item as the parameter. FindResource
 * resolves resources the templates need, such as a converter, first from this dictionary and then
 * from the application's resources.
 */
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.Helpers;
using Xamarin.Forms;

namespace RenroFen.Forms.ResourceDictionaries
{
    public partial class WiringAccessoriesResourceDictionary : ResourceDictionary
    {
        /// <summary>
        /// The source is the nearest CollectionView ancestor, so templated views must sit inside a
        /// CollectionView for the tap command to resolve; the path then reads the command from that
        /// list's BindingContext.
        /// </summary>
        private static Binding CreateSelectionChangedCommandBinding()
        {
            return new Binding("BindingContext.SelectionChangedCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView)));
        }

        /// <summary>
        /// Returns null when the key is in neither dictionary, so callers that cast the result get
        /// a null reference rather than an exception.
        /// </summary>
        private object FindResource(string key)
        {
            if (TryGetValue(key, out var value))
                return value;

            object appValue = null;
            // The null-conditional chain leaves appValue null when there is no current Application
            // or it has no resources.
            Application.Current?.Resources?.TryGetValue(key, out appValue);
            return appValue;
        }

        private DataTemplate CreatePlateRockerImagesTemplate()
        {
            // The factory lambda runs for each item view created, so every item gets its own view
            // and bindings.
            return new DataTemplate(() =>
            {
                var view = new PlateRockerImagesDetailsView();
                view.SetBinding(PlateRockerImagesDetailsView.TitleProperty, "FirstLabel");
                view.SetBinding(PlateRockerImagesDetailsView.DescriptionProperty, "SecondLabel");
                view.SetBinding(PlateRockerImagesDetailsView.PlateImageProperty, "FirstImageFilePath");
                view.SetBinding(PlateRockerImagesDetailsView.RockerImageProperty, "SecondImageFilePath");
                // Only this template makes the title bold; the plate info template keeps the
                // view's default.
                view.SetValue(PlateRockerImagesDetailsView.TitleFontAttributesProperty, FontAttributes.Bold);
                view.SetBinding(TapHelper.CommandProperty, CreateSelectionChangedCommandBinding());
                view.SetBinding(TapHelper.CommandParameterProperty, ".");
                return view;
            });
        }

        private DataTemplate CreatePlateInfoDetailsTemplate()
        {
            return new DataTemplate(() =>
            {
                var view = new PlateRockerImagesDetailsView();
                view.SetBinding(PlateRockerImagesDetailsView.TitleProperty, "PlateTypeLabel");
                view.SetBinding(PlateRockerImagesDetailsView.DescriptionProperty, "InfosLabel");
                view.SetBinding(PlateRockerImagesDetailsView.PlateImageProperty, "ImagePath");
                view.SetBinding(TapHelper.CommandProperty, CreateSelectionChangedCommandBinding());
                view.SetBinding(TapHelper.CommandParameterProperty, ".");
                return view;
            });
        }

        private DataTemplate CreatePlateOrientationRadioTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout();

                var radio = new GenericRadioImageView();
                radio.SetBinding(GenericRadioImageView.IsSelectedProperty, "IsSelected");
                radio.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
                // The converter receives the whole item, because the path is ".".
                radio.SetBinding(GenericRadioImageView.ImageFilePathProperty, new Binding(".",
                    converter: (IValueConverter)FindResource("PlateOrientationToSvgStringPathConverter"),
                    converterParameter: new Binding("IsEnabled")));
                radio.SetBinding(GenericRadioImageView.LabelProperty, "DirectionLabel");
                // Fixes the radio image at 18 by 18 units.
                radio.SetValue(GenericRadioImageView.ImageWidthProperty, 18d);
                radio.SetValue(GenericRadioImageView.ImageHeightProperty, 18d);
                radio.SetBinding(TapHelper.CommandProperty, CreateSelectionChangedCommandBinding());
                radio.SetBinding(TapHelper.CommandParameterProperty, new Binding());

                // The radio is wrapped in a StackLayout, and the template returns that layout as
                // the item's root.
                layout.Children.Add(radio);
                return layout;
            });
        }
    }
}
