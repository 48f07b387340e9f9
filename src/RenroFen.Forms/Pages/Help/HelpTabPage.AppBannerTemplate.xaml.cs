/*
 * Builds the list item template for app banners, where each item shows a cached image that fills
 * its cell and a tap runs GoToExternalAppCommand with that item's Id.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenroFen.Forms.Pages;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.Forms.CustomControls;
using RenroFen.ViewModels.Help;
using RenroFen.ViewModels.Items;
using RenroFen.Forms.Helpers;
using FFImageLoading.Forms;

namespace RenroFen.Forms.Pages.Help
{
  public partial class HelpTabPage : BasePage<HelpTabViewModel>
  {
    private DataTemplate CreateAppBannerTemplate()
    {
      // The factory runs for each item view created, so every banner gets its own CachedImage.
      return new DataTemplate(() =>
      {
        var bannerImage = new CachedImage
        {
          VerticalOptions = LayoutOptions.FillAndExpand,
          HorizontalOptions = LayoutOptions.FillAndExpand,
          Aspect = Aspect.AspectFill
        };

        bannerImage.SetBinding(CachedImage.SourceProperty, nameof(HeadlinedMobileAppItemViewModel.BannerSource));
        // The explicit source makes this path resolve against stackLayout's BindingContext rather
        // than the item, so all banners share one command.
        bannerImage.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.GoToExternalAppCommand", source: stackLayout));
        // Passing the item's Id lets the shared command tell which banner was tapped.
        bannerImage.SetBinding(TapHelper.CommandParameterProperty, nameof(HeadlinedMobileAppItemViewModel.Id));

        return bannerImage;
      });
    }
  }
}
