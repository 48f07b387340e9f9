/*
 * Bindable check row with label, selection, emphasis and enabled flags, each notifying views on
 * change. The generic subclass adds a Tag of any type that carries the value the row stands for.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class GenericCheckItemViewModel : MvxNotifyPropertyChanged
    {
        #region Privates

        private System.String _label;
        private System.Boolean _isSelected;
        private System.Boolean _isEmphasized;
        /// <summary>
        /// Enabled by default while the other flags start false, so a new row can be toggled at
        /// once.
        /// </summary>
        private System.Boolean _isEnabled = true;

        #endregion

        #region Properties

        public System.String Label
        {
            get => _label;
            set => this.SetProperty(ref _label, value);
        }

        public System.Boolean IsSelected
        {
            get => _isSelected;
            set => this.SetProperty(ref _isSelected, value);
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => this.SetProperty(ref _isEnabled, value);
        }

        public System.Boolean IsEmphasized
        {
            get => _isEmphasized;
            set => this.SetProperty(ref _isEmphasized, value);
        }

        #endregion
    }

    /// <summary>
    /// Tag is also set through SetProperty, so replacing it notifies bound views.
    /// </summary>
    public class GenericCheckItemViewModel<T> : GenericCheckItemViewModel
    {
        #region Privates

        private T _tag;

        #endregion

        #region Properties

        public T Tag
        {
            get => _tag;
            set => this.SetProperty(ref _tag, value);
        }

        #endregion
    }
}
