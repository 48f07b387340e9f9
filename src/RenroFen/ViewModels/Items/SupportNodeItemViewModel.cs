using DataLayer.Portable.Catalog;
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    /// <summary>
    /// This class represents a node shown in the item "support breadcrumb" screen.
    /// </summary>
    public class SupportNodeItemViewModel : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the id of the current node.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the name of the current node.
        /// </summary>
        private string _name;
        /// <summary>
        /// Only Id is a plain property. Name, Order and SupportNodeType notify bound views on
        /// change.
        /// </summary>
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        /// <summary>
        /// Gets or sets the order of the current node.
        /// </summary>
        private int _order;
        /// <summary>
        /// Order is stored as given, and nothing in this class sorts by it, so callers that show
        /// nodes in order must sort on it themselves.
        /// </summary>
        public int Order
        {
            get => _order;
            set => SetProperty(ref _order, value);
        }

        /// <summary>
        /// Gets or sets the type of support node of the current node.
        /// </summary>
        private SupportNodeType _supportNodeType;
        public SupportNodeType SupportNodeType
        {
            get => _supportNodeType;
            set => SetProperty(ref _supportNodeType, value);
        }
    }
}
