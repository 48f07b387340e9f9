/*
 * Keeps the project search results pinned to the top. While shown, the page focuses the search
 * control and watches the result collection, scrolling to the first item when one result lands at
 * the front. On leaving, it detaches and scrolls back to the start.
 */
using System.Collections.Specialized;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.MeterBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MeterBoardProjectsSearchPage
    {
        public MeterBoardProjectsSearchPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            Search.SetFocus();

            if (ViewModel.SearchResults != null)
            {
                // Paired with the removal in OnDisappearing, so repeated appearances do not stack
                // handlers.
                ViewModel.SearchResults.CollectionChanged += ProjectList_CollectionChanged;
            }
        }

        protected override void OnDisappearing()
        {
            Search.RemoveEventHandlers();
            if (ViewModel.SearchResults != null)
            {
                ViewModel.SearchResults.CollectionChanged -= ProjectList_CollectionChanged;
            }

            ResetScroll();

            base.OnDisappearing();
        }

        private void ProjectList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only a single item inserted at index 0 triggers scrolling; batch or later insertions
            // leave the position alone.
            if (e.NewItems != null && e.NewItems.Count == 1 && e.NewStartingIndex == 0)
            {
                collectionView.ScrollTo(0, -1, ScrollToPosition.Start, true);
            }
        }

        private void ResetScroll()
        {
            if (collectionView != null)
            {
                collectionView.ScrollTo(0, -1, ScrollToPosition.Start, true);
            }
        }
    }
}
