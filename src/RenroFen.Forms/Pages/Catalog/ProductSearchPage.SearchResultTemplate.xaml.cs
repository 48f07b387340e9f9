/*
 * Gives the search page's result list a code-built item template: each row shows its item's search
 * result, takes the search text and tap command from the collection view's binding context, and
 * passes its own item as the command parameter.
 */
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.Pages;
using RenroFen.ViewModels.Catalog;
using RenroFen.ViewModels.Items;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Catalog
{
    public partial class ProductSearchPage : BasePage<ProductSearchViewModel>
    {
        public ProductSearchPage() : base()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates collectionView.
            collectionView.ItemTemplate = CreateSearchResultTemplate();
        }

        private DataTemplate CreateSearchResultTemplate()
        {
            return new DataTemplate(() =>
            {
                var item = new GenericSearchResultItem();
                item.SetBinding(GenericSearchResultItem.SearchResultProperty, new Binding(nameof(GenericSearchResultItemViewModel.SearchResult)));
                // A row's BindingContext is its item, so page-level values come through the
                // collection view's context.
                item.SetBinding(GenericSearchResultItem.SearchTextProperty, new Binding("BindingContext.SearchText", source: collectionView));
                item.SetBinding(TapHelper.CommandProperty, new Binding("BindingContext.ValidateSearchCommand", source: collectionView));
                item.SetBinding(TapHelper.CommandParameterProperty, new Binding("."));
                return item;
            });
        }
    }
}
