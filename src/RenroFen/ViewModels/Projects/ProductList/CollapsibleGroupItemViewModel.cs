/*
 * Groups project product items under a collapsible header whose Text shows the name and the count,
 * so Name "Cables" with ProductsNumber 4 gives "Cables (4)".
 */
using System.Collections.ObjectModel;

using MvvmCross.ViewModels;

using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Projects.ProductList
{
    public class CollapsibleGroupItemViewModel : MvxNotifyPropertyChanged
    {
        public string Name { get; set; }

        public int ProductsNumber { get; set; }

        public string Text => $"{Name} ({ProductsNumber})";

        public ObservableCollection<ProjectProductItemViewModel> ExpandableProductsContentList { get; set; }
    }
}
