/*
 * Code-behind for a XAML page typed to CategoryViewModel through BasePage, whose constructor just
 * builds the compiled XAML layout.
 */
using MvvmCross;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Forms.Helpers;
using RenroFen.ViewModels.Catalog;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Catalog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoryPage : BasePage<CategoryViewModel>
    {
        public CategoryPage()
        {
            // Creates the controls declared in XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
