/*
 * Builds one appliance row in code: a 54-unit-high grid with a pictogram, the appliance label, an
 * optional multi-outgoing text, a tappable arrow and custom text, all above a thin separator.
 * Tapping the row or the arrow runs a command on the binding context of the element named
 * "collectionView". That element is found through the name scopes of the objects in parentValues.
 * Colors come from those objects' resources first, then from application resources. parentValues
 * must therefore be assigned before LoadDataTemplate runs.
 */
using RenroFen.Forms;
using Xamarin.Forms;
using MvvmCross;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Internals;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
	public partial class ApplianceProductPage : BasePage<RenroFen.ViewModels.Projects.DistributionBoard.ApplianceProductViewModel>
	{
		private sealed partial class ApplianceItemTemplate
		{
			/// <summary>
			/// Objects searched in array order by both lookups below; the first match wins.
			/// </summary>
			internal object[] parentValues;

			internal object LoadDataTemplate()
			{
				var grid = new Grid
				{
					RowSpacing = 0,
					ColumnSpacing = 0,
					HeightRequest = 54
				};
				NameScope.SetNameScope(grid, new NameScope());
				// The row's own binding context is the item, so the command is read from the
				// collection view's context instead. The "." binding on the next line passes the
				// item itself as the parameter.
				grid.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.SelectApplianceCommand", source: FindReference("collectionView")));
				grid.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));
				// Row 0 takes whatever the 1-unit separator row leaves, so 53 of the 54 units
				// here.
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
				// Column 1 (Star) stretches for the appliance label. The three Auto columns after
				// it size to the multi-outgoing text, the arrow and the custom text.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

				var pictogram = new SvgCachedImage
				{
					Margin = new Thickness(16, 0, 13, 0),
					WidthRequest = 32,
					HeightRequest = 32,
					VerticalOptions = LayoutOptions.Center
				};
				Grid.SetRow(pictogram, 0);
				Grid.SetColumn(pictogram, 0);
				// Spanning both rows centers the icon on the full 54-unit height, not just the
				// content row.
				Grid.SetRowSpan(pictogram, 2);
				pictogram.SetBinding(CachedImage.SourceProperty, new Binding("Appliance.PictogramFilePath"));
				grid.Children.Add(pictogram);

				var applianceLabel = new Label
				{
					Margin = new Thickness(0, 0, 16, 0),
					MaxLines = 2,
					LineBreakMode = LineBreakMode.TailTruncation,
					FontSize = 16,
					TextColor = (Color)FindStaticResource("DarkGreyColor"),
					VerticalOptions = LayoutOptions.Center,
					AutomationId = "applianceText"
				};
				Grid.SetRow(applianceLabel, 0);
				Grid.SetColumn(applianceLabel, 1);
				applianceLabel.SetBinding(Label.TextProperty, new Binding("Appliance.Label"));
				grid.Children.Add(applianceLabel);

				var multiOutgoingLabel = new Label
				{
					Margin = new Thickness(0, 0, 0, 0),
					MaxLines = 1,
					LineBreakMode = LineBreakMode.TailTruncation,
					FontSize = 12,
					TextColor = (Color)FindStaticResource("MediumGreyColor"),
					VerticalOptions = LayoutOptions.Center,
					IsVisible = false
				};
				Grid.SetRow(multiOutgoingLabel, 0);
				Grid.SetColumn(multiOutgoingLabel, 2);
				multiOutgoingLabel.SetBinding(Label.TextProperty, new Binding("MultiOutgoingProductText"));
				// The label starts hidden. This trigger shows it only while both bound flags match
				// "True" at once.
				var multiOutgoingTrigger = new MultiTrigger(typeof(Label));
				multiOutgoingTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("CanSelectMultiOutgoingProduct"), Value = "True" });
				multiOutgoingTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsMultiOutgoingProductSelected"), Value = "True" });
				multiOutgoingTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
				multiOutgoingLabel.Triggers.Add(multiOutgoingTrigger);
				grid.Children.Add(multiOutgoingLabel);

				var arrowLayout = new StackLayout();
				Grid.SetRow(arrowLayout, 0);
				Grid.SetColumn(arrowLayout, 3);
				// The arrow has its own tap command, separate from the row's selection command.
				arrowLayout.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.OpenProductTypeCommand", source: FindReference("collectionView")));
				arrowLayout.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));
				var arrowImage = new SvgCachedImage
				{
					WidthRequest = 16,
					Margin = new Thickness(10, 0, 15, 0)
				};
				// Resolves the named image directly, with no service provider.
				arrowImage.Source = (ImageSource)((IMarkupExtension)new ImageExtension { ImageName = "ArrowMediumGreyDown" }).ProvideValue(null);
				arrowImage.VerticalOptions = LayoutOptions.CenterAndExpand;
				// The arrow is visible only when a multi-outgoing product can be chosen.
				arrowImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanSelectMultiOutgoingProduct"));
				arrowLayout.Children.Add(arrowImage);
				grid.Children.Add(arrowLayout);

				var customTextLabel = new Label
				{
					Margin = new Thickness(0, 0, 16, 0),
					MaxLines = 2,
					LineBreakMode = LineBreakMode.TailTruncation,
					FontSize = 12,
					TextColor = (Color)FindStaticResource("MediumGreyColor"),
					VerticalOptions = LayoutOptions.Center
				};
				Grid.SetRow(customTextLabel, 0);
				Grid.SetColumn(customTextLabel, 4);
				customTextLabel.SetBinding(Label.TextProperty, new Binding("Appliance.CustomText"));
				grid.Children.Add(customTextLabel);

				var separator = new BoxView
				{
					HeightRequest = 1,
					Margin = new Thickness(16, 0, 16, 0),
					Color = (Color)FindStaticResource("SmokeGreyColor")
				};
				Grid.SetRow(separator, 1);
				Grid.SetColumn(separator, 0);
				// Spans all five columns so the line runs under the whole row.
				Grid.SetColumnSpan(separator, 5);
				grid.Children.Add(separator);

				return grid;
			}

			/// <summary>
			/// Returns the first object registered under name in any bindable parent's name scope.
			/// Parents that are not bindable, or have no scope, are skipped. Returns null if
			/// nothing matches.
			/// </summary>
			object FindReference(string name)
			{
				foreach (var value in parentValues)
				{
					if (value is BindableObject bindable)
					{
						var found = NameScope.GetNameScope(bindable)?.FindByName(name);
						if (found != null)
							return found;
					}
				}
				return null;
			}

			/// <summary>
			/// A visual element's own dictionary overrides application resources. If no parent has
			/// the key, the application dictionary's indexer throws for a missing key.
			/// </summary>
			object FindStaticResource(string key)
			{
				foreach (var value in parentValues)
				{
					if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var resource))
						return resource;
				}
				return Application.Current.Resources[key];
			}
		}
	}
}
