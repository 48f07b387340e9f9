/*
 * Constructs the shopping list products page, a BasePage typed to ShoppingListProductsViewModel,
 * from its build-time compiled XAML.
 */
using System.Resources;
using RenroFen.ViewModels.Projects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShoppingListProductsPage : BasePage<ShoppingListProductsViewModel>
    {
        public ShoppingListProductsPage()
        {
            // Creates the controls declared in the page's XAML, so named elements are null before
            // this call.
            InitializeComponent();
        }
    }
}
