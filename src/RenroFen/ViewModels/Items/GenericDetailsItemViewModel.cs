/*
 * Bindable details row with up to five text labels, an information flag, a delete option and a
 * display type. Each property raises change notification only when its value differs. The delete
 * command is stored and notified here but never run by this class.
 */
using System;
using System.Windows.Input;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Message.Portable.Resources;

namespace RenroFen.ViewModels.Items
{
    public class GenericDetailsItemViewModel : MvxNotifyPropertyChanged
    {
        #region Privates

        private System.String _label;
        private System.String _secondLabel;
        private System.String _thirdLabel;
        private System.String _fourthLabel;
        private System.String _fifthLabel;
        private System.Boolean _isInformationVisible;
        /// <summary>
        /// IsDeletable and DeleteItemCommand are set separately; nothing here ties the flag to the
        /// command being present.
        /// </summary>
        private System.Boolean _isDeletable;
        private System.Boolean _isArrowHidden;
        private System.Windows.Input.ICommand _deleteItemCommand;

        #endregion

        #region Properties

        public System.String Label
        {
            get => _label;
            set => this.SetProperty(ref _label, value);
        }

        public System.String SecondLabel
        {
            get => _secondLabel;
            set => this.SetProperty(ref _secondLabel, value);
        }

        public System.String ThirdLabel
        {
            get => _thirdLabel;
            set => this.SetProperty(ref _thirdLabel, value);
        }

        public System.String FourthLabel
        {
            get => _fourthLabel;
            set => this.SetProperty(ref _fourthLabel, value);
        }

        public System.String FifthLabel
        {
            get => _fifthLabel;
            set => this.SetProperty(ref _fifthLabel, value);
        }

        public System.Boolean IsInformationVisible
        {
            get => _isInformationVisible;
            set => this.SetProperty(ref _isInformationVisible, value);
        }

        public System.Boolean IsDeletable
        {
            get => _isDeletable;
            set => this.SetProperty(ref _isDeletable, value);
        }

        public System.Windows.Input.ICommand DeleteItemCommand
        {
            get => _deleteItemCommand;
            set => this.SetProperty(ref _deleteItemCommand, value);
        }

        /// <summary>
        /// Rows show the Arrow type unless ItemType is set otherwise.
        /// </summary>
        private GenericDetailsItemType _itemType = GenericDetailsItemType.Arrow;
        public GenericDetailsItemType ItemType
        {
            get => _itemType;
            set => this.SetProperty(ref _itemType, value);
        }

        /// <summary>
        /// Kept apart from ItemType; this class does not derive one from the other.
        /// </summary>
        public bool IsArrowHidden
        {
            get => _isArrowHidden;
            set => this.SetProperty(ref _isArrowHidden, value);
        }

        #endregion
    }
}
