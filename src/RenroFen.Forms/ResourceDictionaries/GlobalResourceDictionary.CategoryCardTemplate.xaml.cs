/*
 * Builds a category card's view tree in code and registers it as a data template in this resource
 * dictionary under a fixed key. The template calls the loader once per item. The loader builds an
 * outer grid that sends taps to a command found on the nearest ancestor CollectionView, passing
 * the item's Id. Inside it, a white card grid holds an image and a label. Triggers on the
 * converted Id switch the card between a category look and a placeholder look. Resources are
 * looked up in this dictionary first, then in the application's resources.
 */
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace RenroFen.Forms.ResourceDictionaries
{
	public partial class GlobalResourceDictionary
	{
		#region CategoryCardDataTemplate
		private void AddCategoryCardDataTemplate()
		{
			// Skipping an existing key stops a repeated call from throwing on a duplicate Add, and
			// keeps any entry that is already registered.
			if(!ContainsKey("CategoryCardDataTemplate"))
			{
				// Passing the method rather than its result makes the template build a new view
				// tree for each item.
				Add("CategoryCardDataTemplate", new DataTemplate(LoadCategoryCardDataTemplate));
			}
		}

		private object LoadCategoryCardDataTemplate()
		{
			var grid = new Grid
			{
				StyleId = "grid",
				RowSpacing = 0d,
				ColumnSpacing = 0d,
				Padding = new Thickness(4d, 0d),
				WidthRequest = 145d
			};
			// The item's own binding context is the category, so the command is read from the
			// BindingContext of the enclosing CollectionView.
			grid.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.GoToProductPageCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))));
			grid.SetBinding(TapHelper.CommandParameterProperty, new Binding("Id"));

			var cardGrid = new Grid
			{
				RowSpacing = 0d,
				ColumnSpacing = 0d,
				BackgroundColor = Color.White,
				WidthRequest = 145d
			};
			Grid.SetRow(cardGrid, 0);

			var placeholderTrigger = new DataTrigger(typeof(Grid))
			{
				Binding = CreateIdIsSetBinding(),
				Value = "False"
			};
			placeholderTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = GetCategoryCardResource("LightGreyColor") });
			cardGrid.Triggers.Add(placeholderTrigger);

			// The fixed 145 row matches the card's 145 width, which makes the image area square;
			// the label row sizes to its text.
			cardGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(145d) });
			cardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			var image = new SvgCachedImage
			{
				VerticalOptions = LayoutOptions.CenterAndExpand,
				ErrorPlaceholder = (ImageSource)((IMarkupExtension)new ImageExtension { ImageName = "NoImageFound" }).ProvideValue(null)
			};
			Grid.SetRow(image, 0);

			// This trigger and the next one use the same binding with opposite values, so only one
			// applies: either a 100x100 image from ImageUrl or the 48x48 SeeAll image.
			var categoryImageTrigger = new DataTrigger(typeof(SvgCachedImage))
			{
				Binding = CreateIdIsSetBinding(),
				Value = "True"
			};
			categoryImageTrigger.Setters.Add(new Setter { Property = FFImageLoading.Forms.CachedImage.SourceProperty, Value = new Binding("ImageUrl") });
			categoryImageTrigger.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 100d });
			categoryImageTrigger.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 100d });
			image.Triggers.Add(categoryImageTrigger);

			var seeAllImageTrigger = new DataTrigger(typeof(SvgCachedImage))
			{
				Binding = CreateIdIsSetBinding(),
				Value = "False"
			};
			seeAllImageTrigger.Setters.Add(new Setter { Property = FFImageLoading.Forms.CachedImage.SourceProperty, Value = ((IMarkupExtension)new ImageExtension { ImageName = "SeeAll" }).ProvideValue(null) });
			seeAllImageTrigger.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 48d });
			seeAllImageTrigger.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 48d });
			image.Triggers.Add(seeAllImageTrigger);

			cardGrid.Children.Add(image);

			var label = new Label
			{
				FontAttributes = FontAttributes.Bold,
				Margin = new Thickness(16d, 0d, 16d, 16d),
				TextColor = (Color)GetCategoryCardResource("DarkGreyColor"),
				FontSize = 16d
			};
			label.SetBinding(Label.TextProperty, new Binding("Reference"));
			Grid.SetRow(label, 1);

			cardGrid.Children.Add(label);
			grid.Children.Add(cardGrid);
			return grid;
		}

		private Binding CreateIdIsSetBinding()
		{
			// Each trigger gets its own Binding, and the triggers match on the converter's output
			// for Id with parameter "-1".
			return new Binding("Id", converter: (IValueConverter)GetCategoryCardResource("IntToBoolConverter"), converterParameter: "-1");
		}

		private object GetCategoryCardResource(string key)
		{
			if(TryGetValue(key, out var value))
			{
				return value;
			}
			// Application resources are the fallback; the ResourceDictionary indexer throws
			// KeyNotFoundException if the key is missing there too.
			return Application.Current.Resources[key];
		}
		#endregion
	}
}
