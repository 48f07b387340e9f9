/*
 * Bindable key/value row holding a key label, a value label and an arrow flag, each notifying
 * views only when changed.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class GenericKeyValueItemViewModel : MvxNotifyPropertyChanged
    {
        #region Privates

        private System.String _keyLabel;
        private System.String _valueLabel;
        /// <summary>
        /// Starts false, so the arrow stays hidden until it is set.
        /// </summary>
        private System.Boolean _isArrowVisible;

        #endregion

        #region Properties

        public System.String KeyLabel
        {
            get => _keyLabel;
            set => this.SetProperty(ref _keyLabel, value);
        }

        public System.String ValueLabel
        {
            get => _valueLabel;
            set => this.SetProperty(ref _valueLabel, value);
        }

        public System.Boolean IsArrowVisible
        {
            get => _isArrowVisible;
            set => this.SetProperty(ref _isArrowVisible, value);
        }

        #endregion
    }
}
