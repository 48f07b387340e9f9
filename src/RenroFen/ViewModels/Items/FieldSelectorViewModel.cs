/*
 * Lets a view step through a list of fields with left and right arrows. It marks one field as
 * selected or, when the all option is on, marks every selectable field as selected at once. Arrow
 * taps and UpdateSelectedFieldIfNeeded change _selectedIndex. UpdateArrows then turns that index
 * into the fields' IsSelected flags, the Name caption and the two arrow-enabled flags, and
 * SelectedChangedCommand runs after it. An index of -1 stands for the all state, and stepping left
 * past the lowest field returns to it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Message.Portable.Resources;
using RenroFen.Extensions;
using RenroFen.Models.MeterBoard;

namespace RenroFen.ViewModels.Items
{
    public class FieldSelectorViewModel : MvxNotifyPropertyChanged
    {
        #region Privates

        /// <summary>
        /// A value of -1 means no single field is chosen. With HasAllSelectedOption this is the all
        /// state; otherwise UpdateArrows replaces it with the first field already selected, or else
        /// with the first selectable field.
        /// </summary>
        private int _selectedIndex = -1;

        private System.Boolean _isLeftArrowEnabled;
        private System.Boolean _isRightArrowEnabled;
        private System.Boolean _isLeftArrowVisible = true;
        private System.Boolean _isRightArrowVisible = true;
        private System.String _name;
        private System.Boolean _hasAllSelectedOption;
        private System.Windows.Input.ICommand _selectedChangedCommand;

        #endregion

        #region Constructors

        public FieldSelectorViewModel(IEnumerable<FieldItemViewModel> fields, bool hasAllSelectedOption = false, bool? hasArrows = null)
        {
            // Fields holds what each input item's Clone returns, so the selection flags set here
            // act on those results.
            Fields = new MvxObservableCollection<FieldItemViewModel>(
                fields.Select(item => item.Clone()));
            _hasAllSelectedOption = hasAllSelectedOption;
            UpdateArrows();
            // UpdateArrows has already run at this point; hasArrows only sets visibility, and null
            // keeps both arrows visible.
            if(hasArrows.HasValue)
            {
                this.IsLeftArrowVisible = hasArrows.Value;
                this.IsRightArrowVisible = hasArrows.Value;
            }
        }

        #endregion

        #region Properties

        public System.String Name
        {
            get => _name;
            set => this.SetProperty(ref _name, value);
        }

        public System.Boolean IsLeftArrowEnabled
        {
            get => _isLeftArrowEnabled;
            set => this.SetProperty(ref _isLeftArrowEnabled, value);
        }

        public System.Boolean IsRightArrowEnabled
        {
            get => _isRightArrowEnabled;
            set => this.SetProperty(ref _isRightArrowEnabled, value);
        }

        public System.Boolean IsLeftArrowVisible
        {
            get => _isLeftArrowVisible;
            set => this.SetProperty(ref _isLeftArrowVisible, value);
        }

        public System.Boolean IsRightArrowVisible
        {
            get => _isRightArrowVisible;
            set => this.SetProperty(ref _isRightArrowVisible, value);
        }

        /// <summary>
        /// Each read builds a new MvxCommand; the right arrow command does the same.
        /// </summary>
        public ICommand LeftArrowTapCommand => new MvxCommand(OnLeftArrowTap);

        public ICommand RightArrowTapCommand => new MvxCommand(OnRightArrowTap);

        public System.Windows.Input.ICommand SelectedChangedCommand
        {
            get => _selectedChangedCommand;
            set => this.SetProperty(ref _selectedChangedCommand, value);
        }

        public bool HasAllSelectedOption
        {
            get => _hasAllSelectedOption;
            set => this.SetProperty(ref _hasAllSelectedOption, value);
        }

        public MvxObservableCollection<FieldItemViewModel> Fields { get; }

        /// <summary>
        /// In the all state several fields are selected, so this returns the model of the first
        /// selectable field.
        /// </summary>
        public FieldModel SelectedFieldModel => Fields?.FirstOrDefault(field => field.IsSelected)?.FieldModel;

        #endregion

        #region Public methods

        /// <summary>
        /// Compares the first selected field's model with == and does nothing when they match. A
        /// model that matches no field leaves the index at -1, which becomes the all state when
        /// HasAllSelectedOption is set. SelectedChangedCommand is executed with no null or
        /// CanExecute check, so it must be assigned before this runs.
        /// </summary>
        public void UpdateSelectedFieldIfNeeded(FieldModel selectedFieldModel)
        {
            if(Fields.FirstOrDefault(field => field.IsSelected)?.FieldModel != selectedFieldModel)
            {
                foreach(var field in Fields)
                {
                    field.IsSelected = field.FieldModel == selectedFieldModel;
                }
                _selectedIndex = Fields.IndexOf(Fields.FirstOrDefault(item => item.IsSelected));
                UpdateArrows();
                SelectedChangedCommand.Execute(null);
            }
        }

        #endregion

        #region Privates

        private void OnLeftArrowTap()
        {
            if(Fields == null || !Fields.Any() || !IsLeftArrowEnabledForIndex(_selectedIndex))
            {
                return;
            }
            if(SelectedChangedCommand != null && SelectedChangedCommand.CanExecute(null))
            {
                // Takes the last selectable field with a lower Order in collection order, which is
                // the nearest one when Fields is sorted by Order. If there is none, IndexOf(null)
                // gives -1 and UpdateArrows enters the all state. For example, with Orders 1, 2, 3
                // and Order 1 selected, a left tap goes to all.
                _selectedIndex = Fields.IndexOf(Fields.LastOrDefault(item => item.Order < Fields[_selectedIndex].Order && item.IsSelectable));
                UpdateArrows();
                SelectedChangedCommand.Execute(null);
            } 
        }

        private void OnRightArrowTap()
        {
            if(Fields == null || !Fields.Any() || !IsRightArrowEnabledForIndex(_selectedIndex))
            {
                return;
            }
            if(SelectedChangedCommand != null && SelectedChangedCommand.CanExecute(null))
            {
                // From -1 this picks the first selectable field; otherwise it picks the first
                // selectable field with a higher Order.
                _selectedIndex = Fields.IndexOf(Fields.FirstOrDefault(item => (_selectedIndex == -1 || item.Order > Fields[_selectedIndex].Order) && item.IsSelectable));
                UpdateArrows();
                SelectedChangedCommand.Execute(null);
            }
        }

        private void UpdateArrows()
        {
            if(Fields == null || !Fields.Any())
            {
                return;
            }

            // Example: with Orders 1, 2, 3, the all option on and index -1, all three selectable
            // fields get IsSelected and Name shows the all-fields text.
            if(_selectedIndex == -1 && HasAllSelectedOption)
            {
                Fields.ForEach(item => item.IsSelected = item.IsSelectable);
                Name = AppResources.FieldSelectorAllFields;
            }
            else
            {
                if(_selectedIndex == -1)
                {
                    _selectedIndex = Fields.Any(field => field.IsSelected)
                        ? Fields.IndexOf(Fields.FirstOrDefault(item => item.IsSelected))
                        : Fields.IndexOf(Fields.FirstOrDefault(item => item.IsSelectable));
                }
                // Clearing every flag first leaves only the field at _selectedIndex selected, even
                // after the all state marked several.
                Fields.ForEach(item => item.IsSelected = false);
                Fields[_selectedIndex].IsSelected = true;
                // The caption uses the field's Order, not its position, so a field with Order 3 at
                // index 0 shows 3.
                Name = string.Format(AppResources.FieldSelectorFieldX, Fields[_selectedIndex].Order);
            }
            IsLeftArrowEnabled = IsLeftArrowEnabledForIndex(_selectedIndex);
            IsRightArrowEnabled = IsRightArrowEnabledForIndex(_selectedIndex);
        }

        private System.Boolean IsLeftArrowEnabledForIndex(int index)
        {
            // && binds tighter than ||. The arrow is enabled when a lower-Order selectable field
            // exists, or, with the all option, from any single field, because stepping left from
            // the lowest field reaches the all state. At -1 it is false.
            return index > 0 && Fields.Any(field => field.Order < Fields[index].Order && field.IsSelectable) || (index != -1 && HasAllSelectedOption);
        }

        private System.Boolean IsRightArrowEnabledForIndex(int index)
        {
            // From the all state the right arrow stays enabled while any field is selectable.
            if(index == -1 && Fields.Any(item => item.IsSelectable))
            {
                return true;
            }
            // The last index is excluded even if a higher-Order field sits earlier in the
            // collection.
            return index > -1 && index < Fields.Count - 1 && Fields
                .Any(field => field.Order > Fields[index].Order && field.IsSelectable);
        }

        #endregion
    }
}
