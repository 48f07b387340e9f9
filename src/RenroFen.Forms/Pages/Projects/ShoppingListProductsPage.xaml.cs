/*
 * Code-behind for a XAML page bound to ShoppingListProductsViewModel through BasePage, with its
 * markup compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MvvmCross;
using MvvmCross.Forms.Views;
using MvvmCross.ViewModels;

using RenroFen.Forms.CustomControls;

using RenroFen.ViewModels.Projects;

using DataLayer.Valvovan;

namespace RenroFen.Forms.Pages.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShoppingListProductsPage : BasePage<ShoppingListProductsViewModel>
    {
        public ShoppingListProductsPage()
        {
            // Builds the controls declared in the page's XAML, so it must run before any of them
            // are used.
            InitializeComponent();
        }
    }
}
