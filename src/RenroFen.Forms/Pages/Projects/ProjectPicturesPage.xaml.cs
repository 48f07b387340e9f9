/*
 * Code-behind for a pictures page bound to ProjectPicturesViewModel; whenever a CachedImage's
 * binding context changes, it points that image's Source at the bound item's ImagePath.
 */
using FFImageLoading.Forms;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Projects;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProjectPicturesPage : BasePage<ProjectPicturesViewModel>
	{
		public ProjectPicturesPage ()
		{
			InitializeComponent ();
		}

		private void Image_BindingContextChanged(object sender, EventArgs e)
		{
			var image = sender as CachedImage;
			// A null context skips the assignment, so the image keeps its current Source.
			if (image?.BindingContext != null)
			{
				var imgItem = image.BindingContext as GenericPictureItemViewModel;
				image.Source = imgItem.ImagePath;
			}
		}
	}
}
