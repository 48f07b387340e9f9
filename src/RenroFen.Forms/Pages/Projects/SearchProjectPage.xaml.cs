/*
 * Shows a project search list that stays scrolled to the top. Each time the page appears, it
 * focuses the search control and listens for changes to the view model's ProjectsList, scrolling
 * to reveal an item inserted alone at the front. When the page disappears, it detaches those
 * handlers and scrolls back to the first item.
 */
using System.Collections.Specialized;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using RenroFen.ViewModels.Projects;
using RenroFen.Forms.CustomControls;

namespace RenroFen.Forms.Pages.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchProjectPage : BasePage<SearchProjectViewModel>
    {
        public SearchProjectPage()
        {
            InitializeComponent();
            collectionView.ItemTemplate = new DataTemplate(LoadProjectItemTemplate);

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Search.SetFocus();
            // Paired with the removal in OnDisappearing so repeated appearances never stack
            // duplicate handlers.
            ViewModel.ProjectsList.CollectionChanged += ProjectList_CollectionChanged;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Search.RemoveEventHandlers();
            ViewModel.ProjectsList.CollectionChanged -= ProjectList_CollectionChanged;
            ResetScroll();
        }

        private void ProjectList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only a single item inserted at index 0 counts; removals and resets (NewItems null)
            // and batch adds are ignored.
            if (e.NewItems != null && e.NewItems.Count == 1 && e.NewStartingIndex == 0)
            {
                // A group index of -1 targets the ungrouped item list.
                collectionView.ScrollTo(0, -1, ScrollToPosition.MakeVisible);
            }
        }

        private void ResetScroll()
        {
            if (collectionView != null)
            {
                collectionView.ScrollTo(0, -1, ScrollToPosition.MakeVisible);
            }
        }
    }
}
