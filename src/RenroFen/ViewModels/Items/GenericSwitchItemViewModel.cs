/*
 * Bindable switch row with label, selection, enabled and bottom-line flags; IsSelected and
 * SetIsSelectedSilently are virtual for subclasses.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class GenericSwitchItemViewModel : MvxNotifyPropertyChanged
    {
        #region Privates

        private string _label;
        private bool _isSelected;
        /// <summary>
        /// Starts false, so a new switch is disabled until IsEnabled is set.
        /// </summary>
        private bool _isEnabled;
        private bool _isBottomLineVisible;

        #endregion

        #region Properties

        public string Label
        {
            get => _label;
            set => this.SetProperty(ref _label, value);
        }

        public virtual bool IsSelected
        {
            get => _isSelected;
            set => this.SetProperty(ref _isSelected, value);
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => this.SetProperty(ref _isEnabled, value);
        }

        public bool IsBottomLineVisible
        {
            get => _isBottomLineVisible;
            set => this.SetProperty(ref _isBottomLineVisible, value);
        }

        /// <summary>
        /// Writes the backing field directly, skipping the IsSelected setter and any override of
        /// it. It still raises PropertyChanged for IsSelected, even when the value is unchanged.
        /// </summary>
        public virtual void SetIsSelectedSilently(bool isSelected)
        {
            _isSelected = isSelected;
            RaisePropertyChanged(() => IsSelected);
        }

        #endregion
    }
}
