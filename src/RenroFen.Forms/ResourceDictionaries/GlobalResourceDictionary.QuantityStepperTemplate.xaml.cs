/*
 * Builds, in code, the visual tree for one item of a quantity-picker template. A three-row by
 * three-column grid holds a name label with an information icon, a bold quantity label and a
 * stepper in its middle row, with a full-width separator in the bottom row. Every binding resolves
 * against the item's BindingContext, and styles and the separator colour are dynamic resources, so
 * they follow later changes to the resource dictionary.
 */
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.MarkupExtensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.ResourceDictionaries
{
	public partial class GlobalResourceDictionary : ResourceDictionary
	{
		private sealed partial class QuantityStepperLoader
		{
			internal object LoadDataTemplate()
			{
				// Row 0 holds no child, so its Auto height collapses and leaves only the 16-unit
				// row spacing above the content row. The Star column takes whatever width the two
				// Auto columns leave over.
				var grid = new Grid
				{
					RowSpacing = 16d,
					ColumnSpacing = 0d,
					MinimumHeightRequest = 64d,
					RowDefinitions =
					{
						new RowDefinition { Height = GridLength.Auto },
						new RowDefinition { Height = GridLength.Auto },
						new RowDefinition { Height = GridLength.Auto }
					},
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = GridLength.Star },
						new ColumnDefinition { Width = GridLength.Auto },
						new ColumnDefinition { Width = GridLength.Auto }
					}
				};

				var labelStack = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Margin = new Thickness(16d, 0d, 0d, 0d),
					Spacing = 9d
				};
				Grid.SetRow(labelStack, 1);
				Grid.SetColumn(labelStack, 0);

				// Two lines with tail truncation keep a long name inside the Star column instead
				// of squeezing the quantity and stepper.
				var nameLabel = new Label
				{
					MaxLines = 2,
					LineBreakMode = LineBreakMode.TailTruncation,
					VerticalOptions = LayoutOptions.Center
				};
				nameLabel.SetDynamicResource(VisualElement.StyleProperty, "BigLabelStyle");
				nameLabel.SetBinding(Label.TextProperty, "Label");
				labelStack.Children.Add(nameLabel);

				var informationImage = new SvgCachedImage
				{
					Source = (ImageSource)((IMarkupExtension)new ImageExtension { ImageName = "BlueInformation" }).ProvideValue(null),
					HeightRequest = 22d,
					WidthRequest = 22d
				};
				informationImage.SetBinding(VisualElement.IsVisibleProperty, "IsInformationVisible");
				labelStack.Children.Add(informationImage);

				grid.Children.Add(labelStack);

				var quantityLabel = new Label
				{
					Margin = new Thickness(16d, 0d, 16d, 0d),
					VerticalOptions = LayoutOptions.Center
				};
				Grid.SetRow(quantityLabel, 1);
				Grid.SetColumn(quantityLabel, 1);
				quantityLabel.SetDynamicResource(VisualElement.StyleProperty, "BigLabelStyle");
				quantityLabel.FontAttributes = FontAttributes.Bold;
				// The label and the stepper's value both bind to Quantity, so the label shows the
				// same value the stepper holds.
				quantityLabel.SetBinding(Label.TextProperty, "Quantity");
				grid.Children.Add(quantityLabel);

				var stepper = new StepperView
				{
					Margin = new Thickness(16d, 0d, 16d, 0d),
					VerticalOptions = LayoutOptions.Center
				};
				Grid.SetRow(stepper, 1);
				Grid.SetColumn(stepper, 2);
				stepper.SetBinding(StepperView.MinimumProperty, "MinimumQuantity");
				stepper.SetBinding(StepperView.MaximumProperty, "MaximumQuantity");
				stepper.SetBinding(StepperView.ValueProperty, "Quantity");
				grid.Children.Add(stepper);

				var separator = new BoxView
				{
					HeightRequest = 1d,
					Margin = new Thickness(16d, 0d, 16d, 0d)
				};
				Grid.SetRow(separator, 2);
				Grid.SetColumn(separator, 0);
				// Spanning all three columns makes the separator run under the label, quantity and
				// stepper alike.
				Grid.SetColumnSpan(separator, 3);
				separator.SetDynamicResource(BoxView.ColorProperty, "SmokeGreyColor");
				grid.Children.Add(separator);

				return grid;
			}
		}
	}
}
