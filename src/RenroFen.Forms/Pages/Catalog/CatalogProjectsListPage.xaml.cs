/*
 * Code-behind for a page listing catalog projects that scrolls the collection view to the top when
 * one project is inserted at the head. The collection handler is attached on appearing and
 * detached on disappearing, so a hidden page does not react to changes.
 */
namespace RenroFen.Forms.Pages.Catalog
{
    using System.Collections.Specialized;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;


    using ViewModels.Catalog;
    using ViewModels.Items;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Pages/Catalog/CatalogProjectsListPage.xaml")]
    public partial class CatalogProjectsListPage : BasePage<CatalogProjectsListViewModel>
    {
        public CatalogProjectsListPage()
        {
            this.InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (this.ViewModel.ProjectsList != null)
            {
                this.ViewModel.ProjectsList.CollectionChanged += this.ProjectList_CollectionChanged;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (this.ViewModel.ProjectsList != null)
            {
                this.ViewModel.ProjectsList.CollectionChanged -= this.ProjectList_CollectionChanged;
            }
        }

        private void ProjectList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only a single item inserted at index 0 triggers scrolling. Batch adds, inserts
            // elsewhere, removals and resets, where NewItems is null, leave the scroll position
            // alone.
            if (e.NewItems != null && e.NewItems.Count == 1 && e.NewStartingIndex == 0)
            {
                // Group index -1 means an ungrouped list; the scroll is animated and brings item 0
                // into view.
                this.collectionView.ScrollTo(0, -1, ScrollToPosition.MakeVisible, true);
            }
        }
    }
}
