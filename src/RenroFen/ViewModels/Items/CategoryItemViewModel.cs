/*
 * Category entry that can nest child categories through ExpandableCategoryContentList. Only
 * IsChecked raises change notification.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class CategoryItemViewModel : MvxNotifyPropertyChanged
    {
        private bool _isChecked;

        #region Getter/setter
        public bool IsChecked
        {
            get => _isChecked;
            set => SetProperty(ref _isChecked, value);
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public string Image { get; set; }
        #endregion
        public List<string> References { get; set; }

        /// <summary>
        /// Null means no count was set, which is different from a count of 0.
        /// </summary>
        public int? ProductsNumber { get; set; }

        /// <summary>
        /// Replacing the collection raises no notification, though changes inside the collection
        /// are still observable.
        /// </summary>
        public ObservableCollection<CategoryItemViewModel> ExpandableCategoryContentList { get; set; }
    }
}
