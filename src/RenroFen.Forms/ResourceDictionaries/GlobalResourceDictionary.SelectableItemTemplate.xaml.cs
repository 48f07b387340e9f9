/*
 * Builds, in code, the row view for a list of selectable items: a grid with a radio icon, a title,
 * an optional description, a detail arrow and a bottom separator. The data template calls
 * LoadSelectableItemView for each row, so every row gets its own view bound to that item. Colors
 * and the converter are read by key from this same resource dictionary, so those entries must
 * exist before the template is used. Images come from ProvideImage.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.ResourceDictionaries
{
	public partial class GlobalResourceDictionary : ResourceDictionary
	{

		/// <summary>
		/// Each read creates a new DataTemplate around the loader method. Nothing is cached.
		/// </summary>
		internal DataTemplate SelectableItemTemplate => new DataTemplate(LoadSelectableItemView);

		private View LoadSelectableItemView()
		{
			var grid = new Grid { RowSpacing = 0, ColumnSpacing = 16, HeightRequest = 64 };
			// Tapping the row runs ItemSelectedCommand, and the "." path passes the whole item as
			// the parameter.
			grid.SetBinding(TapHelper.CommandProperty, "ItemSelectedCommand");
			grid.SetBinding(TapHelper.CommandParameterProperty, ".");
			// Star rows 0 and 3 split the spare height around the auto-sized title and
			// description, which centers the text in the 64-unit row. Row 4 holds the separator.
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

			var radioImage = new SvgCachedImage { Margin = new Thickness(16, 0, 0, 0), WidthRequest = 24, HeightRequest = 24 };
			Grid.SetRowSpan(radioImage, 5);
			Grid.SetColumn(radioImage, 0);
			// The icon's source is set only by these two triggers, one for each IsSelected value.
			var selectedTrigger = new DataTrigger(typeof(SvgCachedImage)) { Binding = new Binding("IsSelected"), Value = "true" };
			selectedTrigger.Setters.Add(new Setter { Property = CachedImage.SourceProperty, Value = ProvideImage("RadioOn") });
			radioImage.Triggers.Add(selectedTrigger);
			var unselectedTrigger = new DataTrigger(typeof(SvgCachedImage)) { Binding = new Binding("IsSelected"), Value = "false" };
			unselectedTrigger.Setters.Add(new Setter { Property = CachedImage.SourceProperty, Value = ProvideImage("RadioOff") });
			radioImage.Triggers.Add(unselectedTrigger);
			grid.Children.Add(radioImage);

			var topSpacer = new BoxView { VerticalOptions = LayoutOptions.FillAndExpand };
			Grid.SetRow(topSpacer, 0);
			Grid.SetColumnSpan(topSpacer, 3);
			grid.Children.Add(topSpacer);

			var titleLabel = new Label { FontSize = 16, TextColor = (Color)this["DarkGreyColor"] };
			Grid.SetColumn(titleLabel, 1);
			Grid.SetRow(titleLabel, 1);
			titleLabel.SetBinding(Label.TextProperty, "Label");
			grid.Children.Add(titleLabel);

			var descriptionLabel = new Label { FontSize = 12, TextColor = (Color)this["MediumGreyColor"] };
			Grid.SetColumn(descriptionLabel, 1);
			Grid.SetRow(descriptionLabel, 2);
			descriptionLabel.SetBinding(Label.TextProperty, "Description");
			// Visibility comes from the converter applied to Description with parameter "true".
			// When the label is hidden, Auto row 2 has no visible content and the title stays
			// centered between the star rows.
			descriptionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Description", converter: (IValueConverter)this["ObjectNullityToBoolConverter"], converterParameter: "true"));
			grid.Children.Add(descriptionLabel);

			var bottomSpacer = new BoxView { VerticalOptions = LayoutOptions.FillAndExpand };
			Grid.SetRow(bottomSpacer, 3);
			Grid.SetColumnSpan(bottomSpacer, 3);
			grid.Children.Add(bottomSpacer);

			var arrowImage = new SvgCachedImage
			{
				BackgroundColor = Color.Transparent,
				Margin = new Thickness(4, 0, 16, 0),
				Source = (ImageSource)ProvideImage("ArrowGoRightButton"),
				WidthRequest = 28,
				HeightRequest = 59
			};
			arrowImage.SetBinding(VisualElement.IsVisibleProperty, "IsArrowVisible");
			Grid.SetRowSpan(arrowImage, 5);
			Grid.SetColumn(arrowImage, 2);
			// The arrow binds its own ShowDetailsCommand, also with the item as parameter, apart
			// from the row's selection command.
			arrowImage.SetBinding(TapHelper.CommandProperty, "ShowDetailsCommand");
			arrowImage.SetBinding(TapHelper.CommandParameterProperty, ".");
			grid.Children.Add(arrowImage);

			var separator = new BoxView { Color = (Color)this["SmokeGreyColor"], HeightRequest = 1, Margin = new Thickness(16, 0, 16, 0) };
			Grid.SetColumnSpan(separator, 3);
			Grid.SetRow(separator, 4);
			grid.Children.Add(separator);

			return grid;
		}

		private static object ProvideImage(string imageName)
		{
			// Calls the XAML ImageExtension from code through ProvideValue with a null service
			// provider. The result is used both as a setter value and, cast, as an ImageSource.
			return ((IMarkupExtension)new ImageExtension { ImageName = imageName }).ProvideValue(null);
		}
	}
}
