/*
 * Builds one product row of the project product list in code and returns it as the item template's
 * root view. LoadDataTemplate lays out a four-row grid: an image, reference and description at the
 * top, a bar with quantity, price and a remove icon, then a thin separator. Item fields bind to
 * the row's own binding context. Page-level flags and commands bind through the named "mainGrid"
 * element, which FindReference finds by walking parentValues. Colours and converters come from
 * FindResource, which searches the same chain and then the application resources.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
	public partial class ProjectProductListPage : BasePage<RenroFen.ViewModels.Projects.ProjectProductListViewModel>
	{
		private sealed partial class ProductItemTemplate
		{
			/// <summary>
			/// Must be assigned before LoadDataTemplate runs, because both lookups enumerate it.
			/// Earlier entries win when several parents match.
			/// </summary>
			internal object[] parentValues;

			/// <summary>
			/// Returns object so the result can be handed straight to a DataTemplate factory. Each
			/// call builds a fresh, independent view tree.
			/// </summary>
			internal object LoadDataTemplate()
			{
				// Bindings that use this as their source read the page's view model rather than
				// the product item.
				var mainGrid = FindReference("mainGrid");

				var grid = new Grid
				{
					RowSpacing = 0,
					ColumnSpacing = 0
				};

				// Each HasValvovanFeature state has its own trigger. If the value matches neither,
				// no setter applies and the default HeightRequest stays. The feature adds 30 units
				// of height (212 against 182).
				var heightWithValvovanTrigger = new DataTrigger(typeof(Grid))
				{
					Binding = new Binding("BindingContext.HasValvovanFeature", source: mainGrid),
					Value = "True"
				};
				heightWithValvovanTrigger.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 212.0 });
				grid.Triggers.Add(heightWithValvovanTrigger);

				var heightWithoutValvovanTrigger = new DataTrigger(typeof(Grid))
				{
					Binding = new Binding("BindingContext.HasValvovanFeature", source: mainGrid),
					Value = "False"
				};
				heightWithoutValvovanTrigger.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 182.0 });
				grid.Triggers.Add(heightWithoutValvovanTrigger);

				// The rows hold, in order, the reference, the description (which takes the
				// leftover height), the bottom bar and a 1-unit separator.
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

				var productImage = new SvgCachedImage();
				Grid.SetRow(productImage, 0);
				Grid.SetColumn(productImage, 0);
				// Spanning rows 0–1 lets the image sit beside both the reference and the
				// description. With the 16-unit margin, column 0 is 82 + 2×16 = 114 units wide.
				Grid.SetRowSpan(productImage, 2);
				// The image and its 16-unit margin only appear when the page has the Valvovan feature;
				// when hidden, the Auto column collapses and the labels take the full width.
				productImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.HasValvovanFeature", source: mainGrid));
				productImage.Margin = new Thickness(16);
				((CachedImage)productImage).ErrorPlaceholder = (ImageSource)((IMarkupExtension)new ImageExtension { ImageName = "NoImageFound" }).ProvideValue(null);
				productImage.SetBinding(CachedImage.SourceProperty, new Binding("ImageUrl"));
				productImage.WidthRequest = 82.0;
				productImage.HeightRequest = 82.0;
				grid.Children.Add(productImage);

				var referenceLabel = new Label();
				Grid.SetRow(referenceLabel, 0);
				Grid.SetColumn(referenceLabel, 1);
				referenceLabel.SetBinding(Label.TextProperty, new Binding("Reference"));
				referenceLabel.TextColor = (Color)FindResource("DarkGreyColor");
				referenceLabel.FontSize = 16.0;
				referenceLabel.FontAttributes = FontAttributes.Bold;
				referenceLabel.Margin = new Thickness(16, 16, 16, 0);
				grid.Children.Add(referenceLabel);

				var descriptionLabel = new Label();
				Grid.SetRow(descriptionLabel, 1);
				Grid.SetColumn(descriptionLabel, 1);
				descriptionLabel.SetBinding(Label.TextProperty, new Binding("Description"));
				descriptionLabel.TextColor = (Color)FindResource("MediumGreyColor");
				descriptionLabel.FontSize = 12.0;
				descriptionLabel.Margin = new Thickness(16, 0, 16, 0);
				grid.Children.Add(descriptionLabel);

				var bottomLayout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Spacing = 0.0
				};
				Grid.SetRow(bottomLayout, 2);
				Grid.SetColumn(bottomLayout, 0);
				// Spanning both columns lets the bar use the full row width, whether or not the
				// image column is visible.
				Grid.SetColumnSpan(bottomLayout, 2);

				var marginWithValvovanTrigger = new DataTrigger(typeof(StackLayout))
				{
					Binding = new Binding("BindingContext.HasValvovanFeature", source: mainGrid),
					Value = "True"
				};
				// The larger bottom margin (26 against 14) absorbs part of the extra 30 units of
				// row height when the image is shown.
				marginWithValvovanTrigger.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(16, 0, 16, 26) });
				bottomLayout.Triggers.Add(marginWithValvovanTrigger);

				var marginWithoutValvovanTrigger = new DataTrigger(typeof(StackLayout))
				{
					Binding = new Binding("BindingContext.HasValvovanFeature", source: mainGrid),
					Value = "False"
				};
				marginWithoutValvovanTrigger.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(16, 0, 16, 14) });
				bottomLayout.Triggers.Add(marginWithoutValvovanTrigger);

				var quantityLabel = new Label
				{
					FontAttributes = FontAttributes.Bold
				};
				// Shows the read-only quantity only for products that were not added by hand. The
				// quantity editor below uses the opposite condition, so exactly one of the two is
				// visible.
				quantityLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsManuallyAddedProduct", converter: (IValueConverter)FindResource("InverseBoolConverter")));
				quantityLabel.TextColor = (Color)FindResource("DarkGreyColor");
				// A Quantity of 3 displays as "x3".
				quantityLabel.SetBinding(Label.TextProperty, new Binding("Quantity", stringFormat: "x{0}"));
				quantityLabel.VerticalOptions = LayoutOptions.Center;
				bottomLayout.Children.Add(quantityLabel);

				var quantityView = new QuantityView();
				quantityView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsManuallyAddedProduct"));
				quantityView.SetBinding(QuantityView.MinimumProperty, new Binding("MinimumQuantity"));
				quantityView.SetBinding(QuantityView.MaximumProperty, new Binding("MaximumQuantity"));
				quantityView.SetBinding(QuantityView.QuantityProperty, new Binding("Quantity"));
				// The command comes from the page view model, not from the item, so one handler
				// serves every row.
				quantityView.SetBinding(QuantityView.QuantityChangedCommandProperty, new Binding("BindingContext.QuantityChangedCommand", source: mainGrid));
				quantityView.VerticalOptions = LayoutOptions.Center;
				bottomLayout.Children.Add(quantityView);

				var priceLabel = new Label();
				priceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsPriceVisible", source: mainGrid));
				priceLabel.WidthRequest = 96.0;
				priceLabel.Margin = new Thickness(16, 0, 0, 0);
				priceLabel.HorizontalTextAlignment = TextAlignment.End;
				// EndAndExpand pushes the fixed 96-unit label to the right edge of the bar, and
				// the end alignment keeps its text flush right.
				priceLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
				priceLabel.TextColor = (Color)FindResource("DarkGreyColor");
				priceLabel.FontAttributes = FontAttributes.Bold;
				priceLabel.SetBinding(Label.TextProperty, new Binding("TotalPriceValue"));
				priceLabel.VerticalOptions = LayoutOptions.Center;
				bottomLayout.Children.Add(priceLabel);

				var removeImage = new SvgCachedImage();
				removeImage.Margin = new Thickness(21, 0, 0, 0);
				((CachedImage)removeImage).Source = (ImageSource)((IMarkupExtension)new ImageExtension { ImageName = "TrashBin" }).ProvideValue(null);
				removeImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsManuallyAddedProduct"));
				removeImage.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.ShowRemoveProductPopupCommand", source: mainGrid));
				// "." passes the product item itself to the page-level remove command, so the
				// popup knows which row was tapped.
				removeImage.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));
				removeImage.WidthRequest = 14.0;
				removeImage.HeightRequest = 17.0;
				removeImage.VerticalOptions = LayoutOptions.Center;
				bottomLayout.Children.Add(removeImage);

				grid.Children.Add(bottomLayout);

				var separator = new BoxView();
				// This fills the fixed 1-unit last row. Its 16-unit side margins keep it in line
				// with the text above.
				Grid.SetRow(separator, 3);
				Grid.SetColumn(separator, 0);
				Grid.SetColumnSpan(separator, 2);
				separator.HeightRequest = 1.0;
				separator.BackgroundColor = (Color)FindResource("SmokeGreyColor");
				separator.Margin = new Thickness(16, 0);
				grid.Children.Add(separator);

				return grid;
			}

			/// <summary>
			/// Returns the first named element found in the name scopes along parentValues, or null
			/// if none defines it. Parents that are not bindable are skipped.
			/// </summary>
			private object FindReference(string name)
			{
				foreach (var parent in parentValues)
				{
					if (parent is BindableObject bindable)
					{
						var value = NameScope.GetNameScope(bindable)?.FindByName(name);
						if (value != null)
						{
							return value;
						}
					}
				}

				return null;
			}

			/// <summary>
			/// Element-level dictionaries take precedence in parentValues order. Only if none has
			/// the key does the lookup fall back to the application-wide resources.
			/// </summary>
			private object FindResource(string key)
			{
				foreach (var parent in parentValues)
				{
					if (parent is VisualElement element && element.Resources.TryGetValue(key, out var value))
					{
						return value;
					}
				}

				return Application.Current.Resources[key];
			}
		}
	}
}
