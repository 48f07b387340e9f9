/*
 * Bindable radio row with label, selection, enabled and information flags, each notifying views on
 * change. The generic subclass adds a Tag carrying the value the row stands for.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class GenericRadioItemViewModel : MvxNotifyPropertyChanged
    {
        #region Privates

        private string _label;
        private bool _isSelected;
        private bool _isInformationVisible;

        #endregion

        #region Properties

        public string Label
        {
            get => _label;
            set => this.SetProperty(ref _label, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => this.SetProperty(ref _isSelected, value);
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => this.SetProperty(ref _isEnabled, value);
        }

        public bool IsInformationVisible
        {
            get => _isInformationVisible;
            set => this.SetProperty(ref _isInformationVisible, value);
        }

        #endregion

        #region Variables

        /// <summary>
        /// Declared after the properties but still initialised to true, so a new row is enabled,
        /// while the other flags start false.
        /// </summary>
        private bool _isEnabled = true;

        #endregion
    }

    /// <summary>
    /// Tag changes go through SetProperty like the base properties.
    /// </summary>
    public class GenericRadioItemViewModel<T> : GenericRadioItemViewModel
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
