/*
 * Selectable field entry wrapping a FieldModel, with an order and a column count that defaults to
 * 1. Selection is masked by selectability, and Clone copies every backing field into a new
 * instance.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using MvvmCross.ViewModels;
using RenroFen.Models.MeterBoard;

namespace RenroFen.ViewModels.Items
{
    public class FieldItemViewModel : MvxNotifyPropertyChanged
    {
        private int _columnCount = 1;
        private bool _isSelectable = true;
        private int _order;
        public int Order
        {
            get { return _order; }
            set { SetProperty(ref _order, value); }
        }

        private FieldModel _fieldModel;
        public FieldModel FieldModel
        {
            get { return _fieldModel; }
            set { SetProperty(ref _fieldModel, value); }
        }

        public int ColumnCount
        {
            get { return _columnCount; }
            set { SetProperty(ref _columnCount, value); }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            // Reports selected only while the item is selectable, but keeps the stored flag, so
            // making the item selectable again restores its earlier selection.
            get { return _isSelected && _isSelectable; }
            set { SetProperty(ref _isSelected, value); }
        }

        public bool IsSelectable
        {
            get { return _isSelectable; }
            set { SetProperty(ref _isSelectable, value); }
        }

        /// <summary>
        /// Copies the backing fields rather than the getters, so a stored selection on an
        /// unselectable item survives the copy. FieldModel is assigned as it is.
        /// </summary>
        public FieldItemViewModel Clone()
        {
            return new FieldItemViewModel
            {
                Order = _order,
                FieldModel = _fieldModel,
                ColumnCount = _columnCount,
                IsSelected = _isSelected,
                IsSelectable = _isSelectable
            };
        }
    }

}
