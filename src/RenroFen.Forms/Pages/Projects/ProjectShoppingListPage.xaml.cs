/*
 * Shows a project's shopping list as a Xamarin.Forms page, typed to ProjectShoppingListViewModel,
 * with its XAML compiled at build time.
 */
using MvvmCross.Forms.Views;
using Xamarin.Forms.Xaml;
using RenroFen.ViewModels.Projects.ShoppingList;

namespace RenroFen.Forms.Pages.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectShoppingListPage : BasePage<ProjectShoppingListViewModel>
    {
        public ProjectShoppingListPage()
        {
            // Builds the controls declared in the page's XAML, so it must run before they are
            // used.
            InitializeComponent();
        }
    }
}
