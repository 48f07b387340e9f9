/*
 * Shows each album picture by copying the bound picture item's image path into the CachedImage's
 * source whenever that image's binding context changes.
 */
using System;
using FFImageLoading.Forms;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Showroom;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Showroom
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddAlbumPicturePage : BasePage<AddAlbumPictureViewModel>
    {
        void Image_BindingContextChanged(object sender, EventArgs e)
        {
            CachedImage image = sender as CachedImage;
            // A sender that is not a CachedImage, or whose context is cleared to null, is skipped
            // and keeps its current source.
            if (image?.BindingContext != null)
            {
                GenericPictureItemViewModel item = image.BindingContext as GenericPictureItemViewModel;
                image.Source = item.ImagePath;
            }
        }
    }
}
