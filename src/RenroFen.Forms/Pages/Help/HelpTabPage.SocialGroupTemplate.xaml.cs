/*
 * Builds a tappable icon-and-title view for each social group item, bound to that item's data.
 */
using MvvmCross.Commands;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.Helpers;
using RenroFen.ViewModels;
using RenroFen.ViewModels.Help;
using RenroFen.ViewModels.Items;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Help;

public partial class HelpTabPage
{
    private DataTemplate CreateSocialGroupTemplate()
    {
        return new DataTemplate(() =>
        {
            var view = new GenericImageTitleView();
            // The command lives on stackLayoutSocialGroups' BindingContext rather than on the
            // item, so this binding names that layout as its source; the other bindings resolve
            // against each item.
            view.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.GoToSocialGroupCommand", source: stackLayoutSocialGroups));
            // The tapped item's Id becomes the command argument.
            view.SetBinding(TapHelper.CommandParameterProperty, nameof(SocialMediaAppItemViewModel.Id));
            view.SetBinding(GenericImageTitleView.ImageSourceProperty, nameof(SocialMediaAppItemViewModel.IconFileName));
            view.SetBinding(GenericImageTitleView.IsSvgFileProperty, nameof(SocialMediaAppItemViewModel.IsSvgFile));
            view.SetBinding(GenericImageTitleView.TitleProperty, nameof(SocialMediaAppItemViewModel.Title));
            return view;
        });
    }
}
