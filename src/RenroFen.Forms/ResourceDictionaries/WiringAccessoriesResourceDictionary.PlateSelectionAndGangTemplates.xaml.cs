/*
 * Builds two item templates in code for CollectionView rows: a radio-style image row for accessory
 * selection and an image title/value row for appliances. Each template binds its view to the
 * item's own properties. Each one also routes a tap through TapHelper to the ItemSelectedCommand
 * on the enclosing CollectionView's BindingContext, with the item as the parameter. Converters
 * come from FindStaticResource, which checks this dictionary before the application's resources.
 */
using System;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.ResourceDictionaries
{
	public partial class WiringAccessoriesResourceDictionary : ResourceDictionary
	{
		internal DataTemplate CreateAccessorySelectionTemplate()
		{
			return new DataTemplate(() =>
			{
				var radioView = new GenericRadioImageView();
				radioView.SetBinding(GenericRadioImageView.IsSelectedProperty, new Binding("IsSelected"));
				radioView.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEnabled"));
				radioView.SetBinding(GenericRadioImageView.ReplaceStringMapProperty, new Binding("ReplaceStringMap"));
				// The source path "." passes the whole item to the orientation converter, not a
				// single property of it.
				radioView.SetBinding(GenericRadioImageView.ImageFilePathProperty,
					new Binding(".",
						converter: (IValueConverter)FindStaticResource("PlateOrientationToSvgStringPathConverter"),
						converterParameter: new Binding("IsEnabled")));
				radioView.SetBinding(GenericRadioImageView.LabelProperty, new Binding("Label"));
				radioView.SetBinding(GenericRadioImageView.DescriptionProperty, new Binding("RangeNameColor"));
				radioView.SetBinding(GenericRadioImageView.IsTopSeparatorVisibleProperty,
					new Binding("Index", converter: (IValueConverter)FindStaticResource("IntToBoolConverter")));
				// This is set once rather than bound, so rows built from this template never show
				// a bottom separator.
				radioView.SetValue(GenericRadioImageView.IsBottomSeparatorVisibleProperty, false);
				// The row's BindingContext is the item, so the command is found by walking up to
				// the nearest CollectionView ancestor and reading its BindingContext.
				radioView.SetBinding(TapHelper.CommandProperty,
					new Binding("BindingContext.ItemSelectedCommand",
						source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))));
				radioView.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));

				var layout = new StackLayout();
				layout.Children.Add(radioView);
				return layout;
			});
		}

		internal DataTemplate CreateApplianceTemplate()
		{
			return new DataTemplate(() =>
			{
				var keyValueView = new GenericImageKeyValueView();
				// This gives a left inset of 60 and a top margin of -13, which pulls the row 13
				// units upward.
				keyValueView.SetValue(View.MarginProperty, new Thickness(60d, -13d, 0d, 0d));
				keyValueView.SetBinding(GenericImageKeyValueView.ImageSourceProperty, new Binding("ImageFilePath"));
				keyValueView.SetValue(GenericImageKeyValueView.ImageWidthProperty, 33d);
				keyValueView.SetValue(GenericImageKeyValueView.ImageHeightProperty, 33d);
				keyValueView.SetBinding(GenericImageKeyValueView.TitleProperty, new Binding("Appliance"));
				keyValueView.SetBinding(GenericImageKeyValueView.ValueProperty, new Binding("Label"));
				keyValueView.SetValue(GenericImageKeyValueView.IsArrowVisibleProperty, false);
				keyValueView.SetBinding(TapHelper.CommandProperty,
					new Binding("BindingContext.ItemSelectedCommand",
						source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))));
				keyValueView.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));

				var layout = new StackLayout();
				layout.Children.Add(keyValueView);
				return layout;
			});
		}

		/// <summary>
		/// Returns null when neither this dictionary nor the application's resources hold the key,
		/// or when there is no current Application; the caller's cast then yields a null converter.
		/// </summary>
		private object FindStaticResource(string key)
		{
			if (TryGetValue(key, out var value))
				return value;
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			return null;
		}
	}
}
