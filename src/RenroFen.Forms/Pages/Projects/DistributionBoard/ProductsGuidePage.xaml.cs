/*
 * Keeps the selected family tab centered in the tab strip when the page appears and whenever the
 * selection changes; a selection change also returns the content scroll to its top.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductsGuidePage : BasePage<RenroFen.ViewModels.Projects.DistributionBoard.ProductsGuideViewModel>
	{
		public ProductsGuidePage ()
		{
			InitializeComponent ();
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
            tabsCollectionView.ScrollTo(tabsCollectionView.SelectedItem, position: ScrollToPosition.Center, animate: true);
        }

        private void OnFamilySelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            tabsCollectionView.ScrollTo(tabsCollectionView.SelectedItem, position: ScrollToPosition.Center, animate: true);
            // Jumps to the top without animation so the newly selected family's content starts at
            // its beginning; the null check skips this when no scroll view exists.
            scrollView?.ScrollToAsync(0, 0, false);
        }
    }
}
