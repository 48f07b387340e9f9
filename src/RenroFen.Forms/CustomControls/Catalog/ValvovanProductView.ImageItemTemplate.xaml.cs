/*
 * Builds the data template for product images: each item becomes a centered, aspect-fit
 * CachedImage on a white background that shows a fallback image when loading fails.
 */
using FFImageLoading.Forms;
using RenroFen.Forms.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls.Catalog
{
	public partial class ValvovanProductView : ContentView
	{
		private DataTemplate CreateImageItemTemplate()
		{
			return new DataTemplate(() =>
			{
				var img = new CachedImage();
				img.BackgroundColor = Color.White;
				// Binding to "." makes the item itself the image source.
				img.SetBinding(CachedImage.SourceProperty, new Binding("."));

				img.ErrorPlaceholder = (ImageSource)((IMarkupExtension)new MarkupExtensions.ImageExtension { ImageName = "NoImageFound" }).ProvideValue(null);
				// The tap command is bound through initialGrid's binding context rather than the
				// item's, so every image uses the OpenImageCommand found on the grid's context.
				img.SetBinding(TapHelper.CommandProperty,
				new Binding
				{
					Source = initialGrid,
					Path = "BindingContext.OpenImageCommand"
				});
				img.HorizontalOptions = LayoutOptions.Center;
				img.VerticalOptions = LayoutOptions.Center;
				img.Aspect = Aspect.AspectFit;
				return img;
			});
		}
	}
}
