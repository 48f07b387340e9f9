/*
 * Builds the catalog tab page without a navigation bar and the template for each category row: an
 * expander whose header shows the category image and name. Header expansion follows the expander,
 * and a trigger on the item's Image swaps in a placeholder image.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MvvmCross.Presenters;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.ViewModels.Catalog;

namespace RenroFen.Forms.Pages.Catalog
{
    public partial class CatalogTabPage : BasePage<CatalogTabViewModel>
	{
		public CatalogTabPage()
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);
		}

		private DataTemplate CreateCategoryTemplate()
		{
			// The factory runs once per item, so each row gets its own expander, header and
			// trigger.
			return new DataTemplate(() =>
			{
				var expander = new Expander { StyleId = "expander" };

				var header = new ExpandableImageTitleView
				{
					PlaceHolderImageSource = ProvideImage("CategoryImagePlaceholder")
				};
				header.SetBinding(ExpandableImageTitleView.ImageSourceProperty, "Image");
				header.SetValue(ExpandableImageTitleView.ImageWidthRequestProperty, 32d);
				header.SetValue(ExpandableImageTitleView.ImageHeightRequestProperty, 32d);
				header.SetBinding(ExpandableImageTitleView.TitleProperty, "Name");
				// Expansion state is read from this row's expander, not from the item.
				header.SetBinding(ExpandableImageTitleView.IsExpandedProperty, new Binding("IsExpanded", source: expander));
				// Image visibility comes from stackLayout's binding context rather than the row
				// item's.
				header.SetBinding(ExpandableImageTitleView.IsImageVisibleProperty, new Binding("BindingContext.IsImageDisplayed", source: stackLayout));

				object converter;
				// Page resources are tried first, then application resources; that indexer throws
				// if the key exists in neither.
				if (!Resources.TryGetValue("ObjectNullityToBoolConverter", out converter))
				{
					converter = Application.Current.Resources["ObjectNullityToBoolConverter"];
				}

				var placeholderTrigger = new DataTrigger(typeof(ExpandableImageTitleView))
				{
					Binding = new Binding("Image", converter: (IValueConverter)converter),
					Value = "true"
				};
				placeholderTrigger.Setters.Add(new Setter
				{
					Property = ExpandableImageTitleView.ImageSourceProperty,
					Value = ProvideImage("CategoryImagePlaceholder")
				});
				header.Triggers.Add(placeholderTrigger);

				expander.Header = header;
				expander.ContentTemplate = new DataTemplate(CreateExpandableCategoryContentLayout);

				return expander;
			});
		}

		private static string ProvideImage(string imageName)
		{
			var extension = new ImageExtension { ImageName = imageName };
			// The name is resolved through ImageExtension and only the file path is kept; the cast
			// fails for any source that isn't a FileImageSource.
			return ((FileImageSource)((IMarkupExtension)extension).ProvideValue(null)).File;
		}
	}
}
