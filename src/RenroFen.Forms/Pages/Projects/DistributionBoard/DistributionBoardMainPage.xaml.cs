/*
 * Code-behind for a Xamarin.Forms page that supplies its named scroll view and footer to the base
 * page class and keeps a newly selected tab centred in the mini-tab strip.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DistributionBoardMainPage : BaseRailedBoardMainPage<RenroFen.ViewModels.Projects.DistributionBoard.DistributionBoardMainViewModel>
	{
		public DistributionBoardMainPage()
		{
			InitializeComponent();
		}

        protected override ScrollView MainScrollView => mainScrollView;

        protected override VisualElement GhostFooter => ghostFooter;

        public void RemoveAllBindings()
        {
            UnapplyBindings();
        }

        void GenericTabButtonView_IsSelectedChanged(object sender, System.EventArgs e)
		{
			Forms.CustomControls.GenericTabButtonView tappedView = sender as Forms.CustomControls.GenericTabButtonView;
			// Deselection events and non-tab senders, which the as cast turns into null, cause no
			// scroll.
			if (tappedView?.IsSelected == true)
			{
				miniTabScrollView.ScrollToAsync(tappedView, ScrollToPosition.Center, true);
			}
		}
	}
}
