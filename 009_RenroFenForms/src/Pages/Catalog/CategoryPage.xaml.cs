using Message.Portable.Interfaces.Managers;
using MvvmCross;
using MvvmCross.ViewModels;
using RenroFen.Contracts.Catalog;
using RenroFen.Controllers.Catalog;
using RenroFen.Controllers.Products;
using RenroFen.Controllers.User;
using RenroFen.DataModels;
using RenroFen.Extensions;
using RenroFen.Forms.Extensions;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.Pages.Base;
using RenroFen.Forms.Pages.Products;
using RenroFen.Forms.Pages.User;
using RenroFen.Forms.Pages.Users;
using RenroFen.Helpers;
using RenroFen.ViewModels.Catalog;
using RenroFen.ViewModels.User.Delivery;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Catalog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoryPage : BasePage<CategoryViewModel>
    {
        /// <summary>
        /// Page for the category view model; the header, list and tap commands are all bound in the
        /// XAML, so this class only builds the view.
        /// </summary>
        public CategoryPage()
        {
            // Must run before the page is used: it creates the named collectionView that each
            // row's tap binding references.
            InitializeComponent();
        }
    }
}
