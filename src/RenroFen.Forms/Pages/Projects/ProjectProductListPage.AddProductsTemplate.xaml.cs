/*
 * Builds in code a template body holding one styled button with translated text and a command
 * bound through the page's main grid. The page must be assigned to root before LoadDataTemplate
 * runs, since the style lookup and command binding both read from it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenroFen.ViewModels.Projects;
using RenroFen.ViewModels.Items;
using MvvmCross.ViewModels;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using Xamarin.Forms.Internals;
using Acr.UserDialogs;
using MvvmCross;

namespace RenroFen.Forms.Pages.Projects
{
    public partial class ProjectProductListPage : BasePage<ProjectProductListViewModel>
    {
        private sealed class AddProductsTemplate
        {
            internal ProjectProductListPage root;

            internal object LoadDataTemplate()
            {
                var stackLayout = new StackLayout();
                var button = new Button();

                object style;
                // The page's resources are checked first and the application's only on a miss; if
                // neither has the key, the button's style ends up null.
                if (!root.Resources.TryGetValue("WhiteOrangeButtonStyle", out style))
                {
                    Application.Current.Resources.TryGetValue("WhiteOrangeButtonStyle", out style);
                }
                button.Style = style as Style;
                button.Margin = new Thickness(16d);

                var translate = new TranslateExtension { Text = "ProjectProductListScreenAddProducts" };
                // The extension is asked for a binding rather than a string, so the text goes
                // through SetBinding with a null service provider.
                button.SetBinding(Button.TextProperty, ((IMarkupExtension<BindingBase>)translate).ProvideValue(null));

                // The binding reads the BindingContext of mainGrid rather than the context the
                // template instance receives.
                button.SetBinding(Button.CommandProperty, new Binding("BindingContext.AddProductToOtherTabCommand", source: root.mainGrid));

                stackLayout.Children.Add(button);
                return stackLayout;
            }
        }
    }
}
