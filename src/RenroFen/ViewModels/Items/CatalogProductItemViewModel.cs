/*
 * Plain data row for a catalog product. None of its auto-properties raises change notification, so
 * changes made after binding are not seen by bound views.
 */
using DataLayer.Valvovan.Catalog;
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class CatalogProductItemViewModel : MvxNotifyPropertyChanged
    {
        #region Getter/Setter

        public int Id { get; set; }

        public int CategoryId { get; set; }

        public string CategoryName { get; set; }

        public string Reference { get; set; }

        public string Description { get; set; }

        public string ImageUrl { get; set; }

        public ValvovanProductFlagType FlagType { get; set; }

        public string FlagText { get; set; }

        #endregion
    }
}
