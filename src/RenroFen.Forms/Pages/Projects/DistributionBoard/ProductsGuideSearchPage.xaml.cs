/*
 * A Xamarin.Forms page for ProductsGuideSearchViewModel that builds its XAML layout and puts focus
 * on the search bar each time it appears.
 */
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductsGuideSearchPage : BasePage<ProductsGuideSearchViewModel>
    {
        public ProductsGuideSearchPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Called after base.OnAppearing, so focus is set only once the base page's appearing
            // step has run.
            searchBarView.SetFocus();
        }
    }
}
