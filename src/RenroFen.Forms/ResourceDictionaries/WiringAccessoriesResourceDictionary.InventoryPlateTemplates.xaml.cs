/*
 * Builds the per-item views for wiring-accessory inventory lists. Each loader creates a new view
 * on every call, binds its properties to properties of the item in its binding context, and
 * returns it. Taps are routed through TapHelper attached properties: the command is found by
 * walking up the visual tree to an enclosing collection view, and the parameter is the item
 * itself. The root field ties a loader to its resource dictionary, which the radio-image loader
 * reads for its converter.
 */
using Xamarin.Forms;

namespace RenroFen.Forms.ResourceDictionaries
{
	public partial class WiringAccessoriesResourceDictionary : ResourceDictionary
	{
  		/// <summary>
  		/// Builds a plate-and-rocker details view whose title, description, images and info sign
  		/// all come from the bound item.
  		/// </summary>
  		private sealed class InventoryPlateRockerImagesDetailsLoader
		{
			internal object[] parentValues;

			internal WiringAccessoriesResourceDictionary root;

			internal object LoadDataTemplate()
			{
				var plateRockerView = new global::RenroFen.Forms.CustomControls.PlateRockerImagesDetailsView();
				plateRockerView.SetBinding(global::RenroFen.Forms.CustomControls.PlateRockerImagesDetailsView.TitleProperty, new Binding("FirstLabel"));
				plateRockerView.SetBinding(global::RenroFen.Forms.CustomControls.PlateRockerImagesDetailsView.DescriptionProperty, new Binding("SecondLabel"));
				plateRockerView.SetBinding(global::RenroFen.Forms.CustomControls.PlateRockerImagesDetailsView.PlateImageProperty, new Binding("FirstImageFilePath"));
				plateRockerView.SetBinding(global::RenroFen.Forms.CustomControls.PlateRockerImagesDetailsView.RockerImageProperty, new Binding("SecondImageFilePath"));
				// Bold title is a fixed value, not bound, so every item renders its title the same
				// way.
				plateRockerView.SetValue(global::RenroFen.Forms.CustomControls.PlateRockerImagesDetailsView.TitleFontAttributesProperty, FontAttributes.Bold);
				plateRockerView.SetBinding(global::RenroFen.Forms.CustomControls.PlateRockerImagesDetailsView.HasInfoSignProperty, new Binding("HasInfoSign"));
				// Searches ancestors for the nearest CustomCollectionView specifically; a plain
				// CollectionView higher up is not matched by this type.
				var collectionViewSource = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(global::RenroFen.Forms.CustomControls.CustomCollectionView));
				// The command comes from the list's own context via SelectedTabViewModel, so it
				// follows whichever tab view model is currently selected there.
				plateRockerView.SetBinding(global::RenroFen.Forms.Helpers.TapHelper.CommandProperty, new Binding("BindingContext.SelectedTabViewModel.ItemSelectedCommand", source: collectionViewSource));
				// Path "." passes the whole item as the command parameter.
				plateRockerView.SetBinding(global::RenroFen.Forms.Helpers.TapHelper.CommandParameterProperty, new Binding("."));
				return plateRockerView;
			}
		}

		/// <summary>
		/// Builds a radio-style image row, wrapped in a StackLayout, for selecting a single plate.
		/// </summary>
		private sealed class SelectableNewSinglePlateRadioImageLoader
		{
			internal object[] parentValues;

			internal WiringAccessoriesResourceDictionary root;

			internal object LoadDataTemplate()
			{
				var layout = new StackLayout();
				var genericRadioImageView = new global::RenroFen.Forms.CustomControls.GenericRadioImageView();
				genericRadioImageView.SetValue(VisualElement.HeightRequestProperty, 80.0);
				genericRadioImageView.SetBinding(global::RenroFen.Forms.CustomControls.GenericRadioImageView.IsSelectedProperty, new Binding("IsSelected"));
				genericRadioImageView.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEnabled"));
				genericRadioImageView.SetBinding(global::RenroFen.Forms.CustomControls.GenericRadioImageView.ReplaceStringMapProperty, new Binding("ReplaceStringMap"));
				// Reads root on every call, so root must be assigned before this runs; the cast
				// needs the resource to implement IValueConverter.
				var converter = (IValueConverter)root["PlateOrientationToSvgStringPathConverter"];
				// Binding to "." hands the whole item to the converter, which produces the image
				// path.
				genericRadioImageView.SetBinding(global::RenroFen.Forms.CustomControls.GenericRadioImageView.ImageFilePathProperty, new Binding(".", converter: converter, converterParameter: new Binding("IsEnabled")));
				genericRadioImageView.SetBinding(global::RenroFen.Forms.CustomControls.GenericRadioImageView.LabelProperty, new Binding("Label"));
				genericRadioImageView.SetBinding(global::RenroFen.Forms.CustomControls.GenericRadioImageView.DescriptionProperty, new Binding("RangeNameColor"));
				genericRadioImageView.SetValue(global::RenroFen.Forms.CustomControls.GenericRadioImageView.IsTopSeparatorVisibleProperty, false);
				genericRadioImageView.SetValue(global::RenroFen.Forms.CustomControls.GenericRadioImageView.IsBottomSeparatorVisibleProperty, false);
				// Unlike the plate-rocker template, this finds any CollectionView ancestor and
				// reads ItemSelectedCommand directly from its context.
				var collectionViewSource = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView));
				genericRadioImageView.SetBinding(global::RenroFen.Forms.Helpers.TapHelper.CommandProperty, new Binding("BindingContext.ItemSelectedCommand", source: collectionViewSource));
				genericRadioImageView.SetBinding(global::RenroFen.Forms.Helpers.TapHelper.CommandParameterProperty, new Binding("."));
				layout.Children.Add(genericRadioImageView);
				return layout;
			}
		}

		private sealed partial class EmptyTemplateLoader
		{
			internal object[] parentValues;

			internal WiringAccessoriesResourceDictionary root;
		}
	}
}
