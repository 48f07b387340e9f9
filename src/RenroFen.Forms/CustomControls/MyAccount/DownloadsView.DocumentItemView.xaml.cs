/*
 * Builds in code the item template for the bindable layout `collectionView`, so each bound item
 * gets its own grid. The grid holds a thumbnail, a name, an optional description, a file-info row,
 * a delete row, a right arrow and a separator. Tapping the whole item or its delete row calls
 * commands found on `collectionView`'s BindingContext, with the item itself as the parameter.
 * Colors, styles and converters are looked up in this view's resources first, then
 * application-wide. Images and translated texts come from markup extensions called directly in
 * code.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls.MyAccount
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DownloadsView : ContentView
	{
		public DownloadsView()
		{
			InitializeComponent();
			// The factory overload of DataTemplate makes `CreateDocumentItemView` run once per
			// item, so no view instance is shared between rows.
			BindableLayout.SetItemTemplate(collectionView, new DataTemplate(CreateDocumentItemView));
		}

		private View CreateDocumentItemView()
		{
			Grid itemGrid = new Grid
			{
				RowSpacing = 0d,
				ColumnSpacing = 16d
			};
			// The source is `collectionView`, so the path reaches the view model that owns the
			// list rather than the item. The item itself ('.') travels as the command parameter.
			itemGrid.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.OpenDocumentCommand", source: collectionView));
			itemGrid.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));
			// There are five auto rows: name (0), description (1), file info (2), delete row (3)
			// and separator (4). The columns are thumbnail (auto), text (star) and a fixed 36-unit
			// arrow column.
			itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(36d) });

			SvgCachedImage thumbnail = new SvgCachedImage
			{
				Margin = new Thickness(0d, 12d, 0d, 0d),
				VerticalOptions = LayoutOptions.StartAndExpand,
				WidthRequest = 56d,
				HeightRequest = 80d,
				Aspect = Aspect.AspectFill,
				ErrorPlaceholder = GetImage("NoImageFound")
			};
			Grid.SetColumn(thumbnail, 0);
			Grid.SetRow(thumbnail, 0);
			// Spans rows 0–3 so the image sits beside the text block but stops above the separator
			// row.
			Grid.SetRowSpan(thumbnail, 4);

			// This trigger and the next bind `Thumbnail` through the same converter and both
			// compare with "True". They differ only by the "true" parameter, so the converter's
			// result decides whether Source comes from the item's thumbnail or from the generic
			// document icon.
			DataTrigger thumbnailTrigger = new DataTrigger(typeof(SvgCachedImage))
			{
				Binding = new Binding("Thumbnail", converter: (IValueConverter)GetResource("ObjectNullityToBoolConverter"), converterParameter: "true"),
				Value = "True"
			};
			thumbnailTrigger.Setters.Add(new Setter { Property = CachedImage.SourceProperty, Value = new Binding("Thumbnail") });
			thumbnail.Triggers.Add(thumbnailTrigger);

			DataTrigger iconTrigger = new DataTrigger(typeof(SvgCachedImage))
			{
				Binding = new Binding("Thumbnail", converter: (IValueConverter)GetResource("ObjectNullityToBoolConverter")),
				Value = "True"
			};
			iconTrigger.Setters.Add(new Setter { Property = CachedImage.SourceProperty, Value = GetImage("DocumentIcon") });
			thumbnail.Triggers.Add(iconTrigger);
			itemGrid.Children.Add(thumbnail);

			Label nameLabel = new Label
			{
				Margin = new Thickness(0d, 12d, 0d, 0d),
				TextColor = (Color)GetResource("DarkGreyColor"),
				FontSize = 16d,
				FontAttributes = FontAttributes.Bold
			};
			Grid.SetRow(nameLabel, 0);
			Grid.SetColumn(nameLabel, 1);
			nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
			itemGrid.Children.Add(nameLabel);

			Label descriptionLabel = new Label
			{
				Margin = new Thickness(0d, 6d, 0d, 0d),
				TextColor = (Color)GetResource("DarkGreyColor"),
				FontSize = 16d
			};
			Grid.SetRow(descriptionLabel, 1);
			Grid.SetColumn(descriptionLabel, 1);
			// Visibility comes from the nullity converter with parameter "true", while the text
			// binds the raw `Description`.
			descriptionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Description", converter: (IValueConverter)GetResource("ObjectNullityToBoolConverter"), converterParameter: "true"));
			descriptionLabel.SetBinding(Label.TextProperty, new Binding("Description"));
			itemGrid.Children.Add(descriptionLabel);

			StackLayout fileInfoLayout = new StackLayout
			{
				Margin = new Thickness(0d, 6d, 0d, 0d),
				Orientation = StackOrientation.Horizontal
			};
			Grid.SetRow(fileInfoLayout, 2);
			Grid.SetColumn(fileInfoLayout, 1);

			Label fileTypeLabel = new Label
			{
				TextColor = (Color)GetResource("MediumGreyColor"),
				FontSize = 16d
			};
			// The text comes from a fixed translation key, not from the item, so every row shows
			// the same file-type text.
			fileTypeLabel.SetBinding(Label.TextProperty, GetTranslation("ReportFileTypePDF"));
			fileInfoLayout.Children.Add(fileTypeLabel);

			Label fileSizeLabel = new Label
			{
				TextColor = (Color)GetResource("MediumGreyColor"),
				FontSize = 16d
			};
			// The numeric `FileSize` goes through `ByteSizeValueConverter` for display.
			fileSizeLabel.SetBinding(Label.TextProperty, new Binding("FileSize", converter: (IValueConverter)GetResource("ByteSizeValueConverter")));
			fileInfoLayout.Children.Add(fileSizeLabel);
			itemGrid.Children.Add(fileInfoLayout);

			Grid deleteGrid = new Grid
			{
				Margin = new Thickness(0d, 4d, 0d, 16d),
				ColumnSpacing = 12d
			};
			Grid.SetRow(deleteGrid, 3);
			Grid.SetColumn(deleteGrid, 1);
			// Spans the text and arrow columns so the delete row can extend under the arrow.
			Grid.SetColumnSpan(deleteGrid, 2);
			// This is a separate tap target inside the item grid. It calls the delete command
			// rather than the open command, again with the item as parameter.
			deleteGrid.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.DeleteDocumentCommand", source: collectionView));
			deleteGrid.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));
			deleteGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			deleteGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			SvgCachedImage deleteImage = new SvgCachedImage
			{
				Style = (Style)GetResource("ImageStyle"),
				Source = GetImage("Delete")
			};
			// Only the icon's visibility depends on `DownloadStatus`, and the label stays shown.
			// The parameter passes two status names joined by '|'.
			deleteImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("DownloadStatus", converter: (IValueConverter)GetResource("DownloadStatusToBoolConverter"), converterParameter: "Downloaded|DownloadedWebView"));
			deleteGrid.Children.Add(deleteImage);

			Label deleteLabel = new Label
			{
				TextColor = (Color)GetResource("DarkOrangeColor"),
				FontSize = 16d
			};
			Grid.SetColumn(deleteLabel, 1);
			deleteLabel.SetBinding(Label.TextProperty, GetTranslation("ProductDocumentsScreenDeleteFromMyDevice"));
			deleteGrid.Children.Add(deleteLabel);
			itemGrid.Children.Add(deleteGrid);

			SvgCachedImage arrowImage = new SvgCachedImage
			{
				Source = GetImage("ArrowGoRight"),
				Margin = new Thickness(0d, 0d, 4d, 0d),
				HorizontalOptions = LayoutOptions.EndAndExpand,
				WidthRequest = 9d,
				HeightRequest = 15d
			};
			Grid.SetRow(arrowImage, 0);
			// Spans all five rows so the arrow is centered against the whole item, separator
			// included.
			Grid.SetRowSpan(arrowImage, 5);
			Grid.SetColumn(arrowImage, 2);
			itemGrid.Children.Add(arrowImage);

			BoxView separator = new BoxView
			{
				Color = (Color)GetResource("SmokeGreyColor"),
				HeightRequest = 1d
			};
			Grid.SetRow(separator, 4);
			Grid.SetColumn(separator, 0);
			// Spans all three columns so the line runs the full item width.
			Grid.SetColumnSpan(separator, 3);
			itemGrid.Children.Add(separator);

			return itemGrid;
		}

		/// <summary>
		/// Local entries shadow application entries with the same key. Null `Resources` skips
		/// straight to the application dictionary.
		/// </summary>
		private object GetResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out object value))
			{
				return value;
			}
			return Application.Current.Resources[key];
		}

		private static ImageSource GetImage(string imageName)
		{
			// Called with a null service provider, so only `ImageName` drives the result.
			return (ImageSource)((IMarkupExtension)new ImageExtension { ImageName = imageName }).ProvideValue(null);
		}

		private static BindingBase GetTranslation(string text)
		{
			// Returns a binding rather than a string, which is why callers apply it with
			// SetBinding.
			return new TranslateExtension { Text = text }.ProvideValue(null);
		}
	}
}
