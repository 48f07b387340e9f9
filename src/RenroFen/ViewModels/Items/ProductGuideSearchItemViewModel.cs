/*
 * Holds one product guide search result: its product id, the reference and local reference, the
 * reference split into three parts, and a description. Only the three parts and Description raise
 * change notifications. IdProduct, Reference and LocalReference are plain properties, so they need
 * to be filled before the item is bound.
 */
namespace RenroFen.ViewModels.Items
{
    using MvvmCross.ViewModels;

    public class ProductGuideSearchItemViewModel : MvxNotifyPropertyChanged
    {
        private string _referencePart1;
        private string _referencePart2;
        private string _referencePart3;
        private string _description;

        public int IdProduct { get; set; }

        public string Reference { get; set; }

        public string LocalReference { get; set; }

        /// <summary>
        /// Set separately from Reference; nothing here derives the parts from it or keeps the two
        /// in agreement.
        /// </summary>
        public string ReferencePart1
        {
            get
            {
                return _referencePart1;
            }

            set
            {
                SetProperty(ref _referencePart1, value);
            }
        }

        public string ReferencePart2
        {
            get
            {
                return _referencePart2;
            }

            set
            {
                SetProperty(ref _referencePart2, value);
            }
        }

        public string ReferencePart3
        {
            get
            {
                return _referencePart3;
            }

            set
            {
                SetProperty(ref _referencePart3, value);
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }

            set
            {
                SetProperty(ref _description, value);
            }
        }
    }
}
